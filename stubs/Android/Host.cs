// Stand-in of an Android phone for the app running under Mono: a text host that runs the activities on one UI thread, prints the screen and reads taps from stdin.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Android.Host
{
	/// <summary>Reads the app's Resource class (named by its ResourceDesigner attribute): field name to int and back.</summary>
	static class Designer
	{
		static Type Kind(string kind)
		{
			var app = Assembly.GetEntryAssembly();
			var attr = app.GetCustomAttribute<ResourceDesignerAttribute>();
			return attr == null ? null : app.GetType(attr.FullName + "+" + kind);
		}
		internal static string Name(string kind, int value) =>
			Kind(kind)?.GetFields().FirstOrDefault(f => f.IsLiteral && f.GetRawConstantValue() is int v && v == value)?.Name;
		internal static int? Value(string kind, string name) => Kind(kind)?.GetField(name)?.GetRawConstantValue() as int?;
	}

	/// <summary>The phone's state: the activity back stack, the UI thread's queue, and what the user saw during a command.</summary>
	static class Phone
	{
		static readonly Queue<Action> queue = new Queue<Action>();
		internal static readonly List<Activity> Stack = new List<Activity>();
		internal static readonly List<string> Notes = new List<string>();
		internal static bool Online = true;
		internal static Activity Top => Stack.LastOrDefault();

		internal static string Beside(params string[] parts) => Path.Combine(new[] { AppDomain.CurrentDomain.BaseDirectory }.Concat(parts).ToArray());
		internal static string OneLine(string s) => (s ?? "").Replace("\r", "").Replace("\n", "\\n");
		internal static void Note(string line) => Notes.Add(line);
		internal static void Post(Action action) { lock (queue) queue.Enqueue(action); }

		internal static void Start(Intent intent)
		{
			if (intent.Component != null)
			{
				// Any Activity subclass in the assembly is accepted. Android throws
				// ActivityNotFoundException for an activity not declared in the manifest.
				if (!typeof(Activity).IsAssignableFrom(intent.Component)) throw new ActivityNotFoundException($"Unable to find explicit activity class {intent.Component.FullName}");
				var sent = new Intent(intent);
				// Queued to run after the current handler returns, and only OnCreate is called;
				// Android also calls OnStart and OnResume before the activity is shown.
				Post(() => { var a = (Activity)Activator.CreateInstance(sent.Component); a.Intent = sent; Stack.Add(a); a.Create(); });
			}
			else if (intent.Action == Intent.ActionView) Note("browser: " + intent.Data);
			else if (intent.Action == Intent.ActionCall)
			{
				// Only the manifest's uses-permission entries are checked. Android also requires
				// the user to grant CALL_PHONE at run time on devices that use runtime
				// permissions.
				if (!Permitted("android.permission.CALL_PHONE"))
					throw new Java.Lang.SecurityException($"Permission Denial: starting {intent} requires android.permission.CALL_PHONE");
				Note("call: " + intent.Data);
			}
			else throw new ActivityNotFoundException($"No Activity found to handle {intent}");
		}

		static bool Permitted(string permission)
		{
			string manifest = Beside("Properties", "AndroidManifest.xml");
			XNamespace android = "http://schemas.android.com/apk/res/android";
			return File.Exists(manifest) && XDocument.Load(manifest).Root.Elements("uses-permission").Any(e => (string)e.Attribute(android + "name") == permission);
		}

		/// <summary>Runs the queue, then the top activity's layout pass, until neither has anything left to do.</summary>
		internal static void Settle()
		{
			for (int round = 0; ; round++)
			{
				if (round == 1000) throw new InvalidOperationException("the UI thread never settles");
				while (true)
				{
					Action next;
					lock (queue) next = queue.Count > 0 ? queue.Dequeue() : null;
					if (next == null) break;
					next();
				}
				bool ran = Top?.Content != null && Layout(Top.Content);
				lock (queue) if (!ran && queue.Count == 0) return;
			}
		}

		static bool Layout(View v)
		{
			if (v.Visibility == ViewStates.Gone) return false;
			bool ran = v.Layout();
			foreach (var kid in v.Kids.ToList()) ran |= Layout(kid);
			return ran;
		}
	}

	/// <summary>Await continuations and async void failures come back to the UI thread's queue, as on Xamarin.Android.</summary>
	sealed class Looper : SynchronizationContext
	{
		/// <summary>
		/// The base SynchronizationContext queues Post to the thread pool. Here callbacks go to the
		/// phone's queue and run during Settle.
		/// </summary>
		public override void Post(SendOrPostCallback d, object state) => Phone.Post(() => d(state));
		public override void Send(SendOrPostCallback d, object state) => d(state);
	}

	/// <summary>`network off`: every web request goes through a proxy that refuses connections.</summary>
	sealed class NoNetwork : IWebProxy
	{
		public System.Uri GetProxy(System.Uri destination) => new System.Uri("http://127.0.0.1:0/");
		public bool IsBypassed(System.Uri host) => false;
		public ICredentials Credentials { get; set; }
	}

	public static class Program
	{
		static readonly IWebProxy realProxy = WebRequest.DefaultWebProxy;

		public static int Main(string[] args)
		{
			var gb = new CultureInfo("en-GB");
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = gb;
			Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = gb;
			SynchronizationContext.SetSynchronizationContext(new Looper());
			Console.InputEncoding = Console.OutputEncoding = new UTF8Encoding(false);
			try
			{
				string first = args.Length > 0 ? args[0] : Activities().Where(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
					.Select(t => t.Name).OrderBy(n => n, StringComparer.Ordinal).FirstOrDefault();
				if (!Run("start " + first)) return Activities().Any(t => t.Name == first) ? 0 : 2;
				for (string line; (line = Console.ReadLine()) != null;)
				{
					line = line.TrimEnd('\r');
					if (line.Trim() == "quit") return 0;
					if (line.Trim().Length > 0 && !Run(line)) return 0;
				}
				return 0;
			}
			catch (Exception e)
			{
				while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				Console.Error.WriteLine(e);
				Console.WriteLine($"crash: {e.GetType().FullName}: {e.Message}");
				Console.Out.Flush();
				return 1;
			}
		}

		static IEnumerable<Type> Activities() => Assembly.GetEntryAssembly().GetTypes().Where(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract);

		/// <summary>One command, then the screen (or one error line); false once no activity is left (`screen: none`).</summary>
		static bool Run(string line)
		{
			Phone.Notes.Clear();
			string error = Do(line);
			if (error != null) { Console.WriteLine("error: " + error); Console.Out.Flush(); return Phone.Top != null; }
			Phone.Settle();
			return Print();
		}

		static string Do(string line)
		{
			line = line.TrimStart();
			int sp = line.IndexOf(' ');
			string verb = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1);
			string[] words = rest.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			var top = Phone.Top;
			if ((verb == "tap" || verb == "type" || verb == "pick" || verb == "link") && top?.Dialogs.Count > 0)
				return "a dialog is shown (ok or back first)";
			switch (verb)
			{
				case "start":
					var type = Activities().FirstOrDefault(t => t.Name == rest.Trim());
					if (type == null) return $"no activity {rest.Trim()}";
					Phone.Start(new Intent(null, type));
					return null;
				case "type":
					int cut = rest.IndexOf(' ');
					if (!Find(cut < 0 ? rest : rest.Substring(0, cut), 0, out var field, out string err)) return err;
					if (!(field is EditText edit)) return $"{words[0]} is a {field.GetType().Name}, not an EditText";
					if (!edit.Enabled) return $"{words[0]} is disabled";
					edit.Text = cut < 0 ? "" : rest.Substring(cut + 1);
					return null;
				case "tap":
					int n = 0;
					if (words.Length < 1 || words.Length > 2 || words.Length == 2 && !int.TryParse(words[1], out n)) return "usage: tap ID [N]";
					if (!Find(words[0], n, out var touched, out err)) return err;
					for (var v = touched; v != null; v = v.Parent)
						if (v.Clickable) { if (v.Enabled) v.PerformClick(); break; }
					return null;
				case "pick":
					if (words.Length != 2 || !int.TryParse(words[1], out n)) return "usage: pick ID N";
					if (!Find(words[0], 0, out var picked, out err)) return err;
					if (!(picked is Spinner spinner)) return $"{words[0]} is a {picked.GetType().Name}, not a Spinner";
					if (n < 0 || n >= (spinner.Adapter?.Count ?? 0)) return $"{words[0]} has no item {n}";
					if (!spinner.Enabled) return $"{words[0]} is disabled";
					spinner.SetSelection(n);
					return null;
				case "link":
					if (words.Length != 1 || !int.TryParse(words[0], out n)) return "usage: link N";
					var web = Shown(top?.Content).OfType<WebView>().FirstOrDefault();
					if (web == null) return "no WebView on screen";
					if (n < 0 || n >= web.LinkCount) return $"no link {n}";
					web.Follow(n);
					return null;
				case "ok":
					if (!(top?.Dialogs.LastOrDefault() is AlertDialog dialog)) return "no dialog is shown";
					dialog.ClickPositive();
					return null;
				case "back":
					if (top == null) return "no activity";
					if (top.Dialogs.Count > 0) top.Dialogs.Last().Dismiss();
					else Phone.Stack.Remove(top);
					return null;
				case "network":
					if (rest.Trim() != "on" && rest.Trim() != "off") return "usage: network off|on";
					Phone.Online = rest.Trim() == "on";
					WebRequest.DefaultWebProxy = Phone.Online ? realProxy : new NoNetwork();
					return null;
				case "scan":
					ZXing.Mobile.MobileBarcodeScanner.InFrontOfCamera = rest;
					return null;
				default:
					return $"unknown command: {line}";
			}
		}

		/// <summary>The views the user can see, in screen order: nothing of a hidden or gone view.</summary>
		static IEnumerable<View> Shown(View v) =>
			v == null || v.Visibility != ViewStates.Visible ? Enumerable.Empty<View>() : new[] { v }.Concat(v.Kids.SelectMany(Shown));

		static bool Find(string id, int n, out View view, out string error)
		{
			int? value = Designer.Value("Id", id);
			view = value == null ? null : Shown(Phone.Top?.Content).Where(v => v.Id == value).ElementAtOrDefault(n);
			error = value == null ? $"no id {id} in Resource.Id" : view == null ? $"no view {id}" + (n > 0 ? $" #{n}" : "") + " on screen" : null;
			return view != null;
		}

		static bool Print()
		{
			var top = Phone.Top;
			var o = new StringBuilder();
			o.Append("screen: ").AppendLine(top == null ? "none" : top.GetType().Name);
			if (top?.Content != null) PrintView(o, top.Content, 0);
			foreach (var d in top?.Dialogs ?? Enumerable.Empty<AlertDialog>()) o.Append("dialog: ").AppendLine(Phone.OneLine(d.Message));
			foreach (var note in Phone.Notes) o.AppendLine(Phone.OneLine(note));
			Console.Write(o.ToString());
			Console.Out.Flush();
			return top != null;
		}

		static void PrintView(StringBuilder o, View v, int depth)
		{
			string pad = new string(' ', 2 * depth);
			o.Append(pad).Append(v.Id == -1 ? "-" : Designer.Name("Id", v.Id) ?? v.Id.ToString()).Append(' ').Append(v.GetType().Name);
			if (v is TextView t) o.Append(" \"").Append(Phone.OneLine(t.Text)).Append('"');
			if (v.Visibility == ViewStates.Invisible) o.Append(" [hidden]");
			if (v.Visibility == ViewStates.Gone) o.Append(" [gone]");
			if (!v.Enabled) o.Append(" [disabled]");
			if (v is CheckBox c && c.Checked) o.Append(" [checked]");
			if (v is ImageView i && i.Image != null) o.Append(" [image ").Append(i.Image).Append(']');
			o.AppendLine();
			if (v.Visibility != ViewStates.Visible) return;
			foreach (var line in v.Lines) o.Append(pad).Append("  ").AppendLine(line);
			foreach (var kid in v.Kids) PrintView(o, kid, depth + 1);
		}
	}
}
