// Stand-in of Android's views and layout inflater for the app running under Mono: the view tree the text host prints and taps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Android.Graphics;
using Android.Host;
using Android.OS;
using Android.Widget;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
	public enum WindowFeatures { NoTitle = 1, ActionBarOverlay = 9 }
	public interface IMenu { }
	public interface IMenuItem { string TitleFormatted { get; } }
	public class InflateException : Util.AndroidRuntimeException { public InflateException(string message) : base(message) { } }

	public class View : Java.Lang.Object
	{
		sealed class Token : Java.Lang.Object, IBinder { }
		static readonly Token window = new Token();
		EventHandler click;

		public int Id { get; set; } = -1;
		public object Tag { get; set; }
		public ViewStates Visibility { get; set; }
		public bool Enabled { get; set; } = true;
		/// <summary>A tap stops at the first clickable view from the one touched upwards (setting Click makes a view clickable).</summary>
		public bool Clickable { get; set; }
		internal ViewGroup Parent { get; set; }
		/// <summary>
		/// Android gives null here for a view that is not attached to a window; this stub always
		/// gives the same token.
		/// </summary>
		public IBinder WindowToken => window;
		public event EventHandler Click { add { click += value; Clickable = true; } remove { click -= value; } }

		public View FindViewById(int id)
		{
			if (id == Id && id != -1) return this;
			foreach (var kid in Kids) { var found = kid.FindViewById(id); if (found != null) return found; }
			return null;
		}
		public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
		// Colours and focus are not shown by the text host.
		public void SetBackgroundColor(Color color) { }
		/// <summary>
		/// Android also needs the view to be focusable and moves the focus; this stub moves nothing
		/// and only checks visibility and Enabled.
		/// </summary>
		public bool RequestFocus() => Visibility == ViewStates.Visible && Enabled;
		public virtual bool PerformClick() { if (click == null) return false; click(this, EventArgs.Empty); return true; }

		/// <summary>The child views as drawn.</summary>
		internal virtual IEnumerable<View> Kids => Enumerable.Empty<View>();
		/// <summary>Lines the screen shows inside this view besides its child views.</summary>
		internal virtual IEnumerable<string> Lines => Enumerable.Empty<string>();
		/// <summary>The layout pass; true when it ran app code.</summary>
		internal virtual bool Layout() => false;
	}

	public class ViewGroup : View
	{
		readonly List<View> children = new List<View>();
		internal override IEnumerable<View> Kids => children;
		public virtual void AddView(View child) { Adopt(child); children.Add(child); }
		public void RemoveView(View child) { if (children.Remove(child)) child.Parent = null; }
		internal void Adopt(View child)
		{
			if (child.Parent != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
			child.Parent = this;
		}
	}

	/// <summary>Builds views from Resources/layout/NAME.axml beside the exe, NAME being the Resource.Layout field.</summary>
	public class LayoutInflater : Java.Lang.Object
	{
		static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
		static readonly Dictionary<string, Type> widgets = new[] {
			typeof(LinearLayout), typeof(FrameLayout), typeof(Toolbar), typeof(TextView), typeof(EditText), typeof(Button),
			typeof(CheckBox), typeof(ImageButton), typeof(ListView), typeof(Spinner), typeof(Webkit.WebView),
		}.ToDictionary(t => t.Name);

		public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			string name = Designer.Name("Layout", resource), dir = Phone.Beside("Resources", "layout");
			string file = name == null || !Directory.Exists(dir) ? null : Directory.GetFiles(dir, "*.axml")
				.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
			if (file == null) throw new Content.Res.Resources.NotFoundException($"Resource ID #0x{resource:x} (layout/{name})");
			var view = Create(XDocument.Load(file, LoadOptions.SetLineInfo).Root, name);
			if (root == null || !attachToRoot) return view;
			root.AddView(view);
			return root;
		}

		static View Create(XElement e, string layout)
		{
			string tag = e.Name.LocalName, where = $"layout/{layout} line #{((IXmlLineInfo)e).LineNumber}";
			// Android's inflater can create any view class by name; this stub knows only the
			// listed widgets and throws InflateException for any other tag.
			if (!widgets.TryGetValue(tag.Substring(tag.LastIndexOf('.') + 1), out var type)) throw new InflateException($"{where}: Error inflating class {tag}");
			var view = (View)Activator.CreateInstance(type);
			string Attr(string n) => (string)e.Attribute(android + n);
			string RefName(string r) => r.Substring(r.IndexOf('/') + 1);
			if (Attr("id") is string id) view.Id = Designer.Value("Id", RefName(id)) ?? throw new InflateException($"{where}: no Resource.Id.{RefName(id)}");
			// Only id, text and visibility are read; this stub ignores every other attribute that
			// Android's inflater would apply.
			if (Attr("text") is string text && view is TextView tv) tv.Text = text;
			if (Attr("visibility") is string vis) view.Visibility = vis == "gone" ? ViewStates.Gone : vis == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
			foreach (var child in e.Elements())
				(view as ViewGroup ?? throw new InflateException($"{where}: {tag} cannot hold child views")).AddView(Create(child, layout));
			return view;
		}
	}
}

namespace Android.Views.InputMethods
{
	[Flags] public enum ShowFlags { Forced = 2 }
	[Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1 }

	/// <summary>No soft keyboard: the host types into fields with `type ID TEXT`.</summary>
	public class InputMethodManager : Java.Lang.Object
	{
		public bool ShowSoftInput(View view, ShowFlags flags) => true;
		public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) { }
		public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => true;
	}
}
