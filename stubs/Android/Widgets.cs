// Stand-in of Android's widgets and WebView for the app running under Mono: what each shows on the text host's screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Graphics;
using Android.Host;
using Android.Text;
using Android.Views;

namespace Android.Widget
{
	public enum ChoiceMode { Multiple = 2 }
	public enum ToastLength { Short = 0 }

	public class LinearLayout : ViewGroup { }
	public class FrameLayout : ViewGroup { }
	public class Toolbar : ViewGroup { }

	public class TextView : View
	{
		string text = "";
		public string Text { get => text; set => text = value ?? ""; }
		public InputTypes InputType { get; set; }
		// Fonts and colours are not shown by the text host.
		public void SetTypeface(Typeface tf, TypefaceStyle style) { }
		public void SetTextColor(Color color) { }
	}
	public class EditText : TextView { public EditText() { Clickable = true; } }
	public class Button : TextView { public Button() { Clickable = true; } }
	public class CheckBox : Button
	{
		public bool Checked { get; set; }
		/// <summary>Toggles, then runs the Click handlers (they see the new state).</summary>
		public override bool PerformClick() { Checked = !Checked; return base.PerformClick(); }
	}

	public class ImageView : View
	{
		internal string Image;
		public void SetImageResource(int resId) => Image = Designer.Name("Drawable", resId) ?? $"0x{resId:x}";
	}
	public class ImageButton : ImageView { public ImageButton() { Clickable = true; } }

	public interface IAdapter
	{
		int Count { get; }
		Java.Lang.Object GetItem(int position);
		long GetItemId(int position);
		View GetView(int position, View convertView, ViewGroup parent);
	}
	public interface IListAdapter : IAdapter { }
	public interface ISpinnerAdapter : IAdapter { }

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);
	}
	public abstract class BaseAdapter<T> : BaseAdapter
	{
		public abstract T this[int position] { get; }
		public override Java.Lang.Object GetItem(int position) => new Java.Lang.Object(this[position]);
	}

	public abstract class AdapterView : ViewGroup
	{
		internal IAdapter adapter;
		public Java.Lang.Object GetItemAtPosition(int position) => adapter == null || position < 0 ? null : adapter.GetItem(position);

		public class ItemSelectedEventArgs : EventArgs
		{
			public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}
	}

	/// <summary>Shows the adapter's items; the layout pass reports a new selection through ItemSelected, as Android does.</summary>
	public class Spinner : AdapterView
	{
		int selected = -1, reported = -1;
		View shown;
		public Spinner() { Clickable = true; }
		public ISpinnerAdapter Adapter { get => (ISpinnerAdapter)adapter; set { adapter = value; selected = reported = -1; shown = null; } }
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;
		public void SetSelection(int position) { if (adapter != null && position >= 0 && position < adapter.Count) selected = position; }

		internal override bool Layout()
		{
			if (selected < 0 && adapter?.Count > 0) selected = 0;
			if (selected < 0 || selected == reported) return false;
			shown = adapter.GetView(selected, shown, this);
			reported = selected;
			ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, shown, selected, adapter.GetItemId(selected)));
			return true;
		}
		internal override IEnumerable<string> Lines => Enumerable.Range(0, adapter?.Count ?? 0)
			.Select(i => $"item {i} \"{Phone.OneLine(adapter.GetItem(i)?.ToString())}\"" + (i == selected ? " [selected]" : ""));
	}

	/// <summary>Header views, then one row per adapter item, each row built once by GetView on the first layout.</summary>
	public class ListView : AdapterView
	{
		readonly List<View> headers = new List<View>();
		List<View> rows;
		public IListAdapter Adapter { get => (IListAdapter)adapter; set { adapter = value; rows = null; } }
		public ChoiceMode ChoiceMode { get; set; }
		public void AddHeaderView(View v) { Adopt(v); headers.Add(v); }

		internal override bool Layout()
		{
			// Rows are built only on the first layout, so later adapter changes are not shown
			// unless Adapter is set again; Android rebuilds rows as the data changes.
			if (adapter == null || rows != null) return false;
			rows = new List<View>();
			for (int i = 0; i < adapter.Count; i++) { var row = adapter.GetView(i, null, this); Adopt(row); rows.Add(row); }
			return true;
		}
		internal override IEnumerable<View> Kids => rows == null ? headers : headers.Concat(rows);
	}

	public class Toast : Java.Lang.Object
	{
		readonly string text;
		Toast(string text) { this.text = text; }
		/// <summary>
		/// Context and duration are ignored; Show only writes a note, where Android displays the
		/// text for a while.
		/// </summary>
		public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
		public void Show() => Phone.Note("toast: " + text);
	}

	public class TabHost : FrameLayout
	{
		public class TabChangeEventArgs : EventArgs
		{
			public TabChangeEventArgs(string tabId) { TabId = tabId; }
			public string TabId { get; }
		}
	}
}

namespace Android.Webkit
{
	public enum ClientError { Unknown = -1 }
	/// <summary>
	/// Only stored: this stub runs no script, unlike Android's WebView, which runs JavaScript when
	/// this is true.
	/// </summary>
	public class WebSettings : Java.Lang.Object { public bool JavaScriptEnabled { get; set; } }

	public class WebViewClient : Java.Lang.Object
	{
		public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
		public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
		public virtual void OnPageFinished(WebView view, string url) { }
		public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl) { }
	}

	/// <summary>Shows a loaded page as its text (tags stripped) and its links; `link N` follows one through the WebViewClient.</summary>
	public class WebView : View
	{
		WebViewClient client;
		string text;
		List<string> links = new List<string>();
		public WebSettings Settings { get; } = new WebSettings();
		public void SetWebViewClient(WebViewClient client) => this.client = client;

		/// <summary>Like Android: the data is the page's markup as it is; with no base URL the page is about:blank.</summary>
		public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
		{
			links = Regex.Matches(data, @"<a\b[^>]*?\bhref=""([^""]*)""", RegexOptions.IgnoreCase).Cast<Match>().Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToList();
			text = Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(data, "<[^>]*>", " ")), @"\s+", " ").Trim();
			string url = baseUrl ?? "about:blank";
			Phone.Post(() => { client?.OnPageStarted(this, url, null); client?.OnPageFinished(this, url); });
		}

		internal int LinkCount => links.Count;
		/// <summary>A link the client does not take goes to the browser.</summary>
		internal void Follow(int n) { if (client?.ShouldOverrideUrlLoading(this, links[n]) != true) Phone.Note("browser: " + links[n]); }
		internal override IEnumerable<string> Lines => text == null ? Enumerable.Empty<string>()
			: new[] { $"page \"{text}\"" }.Concat(links.Select((l, i) => $"link {i} \"{l}\""));
	}
}
