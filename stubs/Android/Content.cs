// Stand-in of Android's contexts, intents, resources, graphics and network state for the app running under Mono.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Host;

namespace Android.Content
{
	public abstract class Context : Java.Lang.Object
	{
		public const string ConnectivityService = "connectivity", InputMethodService = "input_method";
		public Res.AssetManager Assets { get; } = new Res.AssetManager();
		public Res.Resources Resources { get; } = new Res.Resources();
		/// <summary>
		/// Only the connectivity and input method names give a service here, a new one per call.
		/// Any other name gives null, where Android returns the matching system service.
		/// </summary>
		public Java.Lang.Object GetSystemService(string name) =>
			name == ConnectivityService ? new Net.ConnectivityManager()
			: name == InputMethodService ? new Views.InputMethods.InputMethodManager() : (Java.Lang.Object)null;
		public virtual void StartActivity(Intent intent) => Phone.Start(intent);
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionView = "android.intent.action.VIEW", ActionCall = "android.intent.action.CALL";
		readonly Dictionary<string, string> extras = new Dictionary<string, string>();
		public Intent(Context packageContext, Type type) { Component = type; }
		public Intent(string action, Net.Uri uri) { Action = action; Data = uri; }
		internal Intent(Intent o) { Component = o.Component; Action = o.Action; Data = o.Data; extras = new Dictionary<string, string>(o.extras); }
		internal Type Component { get; }
		public string Action { get; set; }
		public Net.Uri Data { get; set; }
		public Intent PutExtra(string name, string value) { extras[name] = value; return this; }
		public string GetStringExtra(string name) => extras.TryGetValue(name, out var v) ? v : null;
		public override string ToString() => Component != null ? $"Intent {{ cmp={Component.Name} }}" : $"Intent {{ act={Action} dat={Data} }}";
	}

	public class ActivityNotFoundException : Util.AndroidRuntimeException { public ActivityNotFoundException(string message) : base(message) { } }

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) { Which = which; }
		public int Which { get; }
	}
}

namespace Android.Content.Res
{
	/// <summary>The app's Assets folder, beside the exe.</summary>
	public class AssetManager : Java.Lang.Object { internal static string PathOf(string name) => Phone.Beside("Assets", name); }

	public class Resources : Java.Lang.Object
	{
		public Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics();
		public class NotFoundException : Util.AndroidRuntimeException { public NotFoundException(string message) : base(message) { } }
	}
}

namespace Android.Content.PM
{
	public enum ScreenOrientation { Portrait = 1 }
}

namespace Android.Net
{
	public class ConnectivityManager : Java.Lang.Object
	{
		/// <summary>Null while the host's network is off (`network off`).</summary>
		public NetworkInfo ActiveNetworkInfo => Phone.Online ? new NetworkInfo() : null;
	}

	/// <summary>
	/// Always true here, so being offline shows only as a null ActiveNetworkInfo. Android's
	/// NetworkInfo can also report a network that is present but not connected.
	/// </summary>
	public class NetworkInfo : Java.Lang.Object { public bool IsConnected => true; }

	public class Uri : Java.Lang.Object
	{
		readonly string text;
		Uri(string text) { this.text = text; }
		public static Uri Parse(string uriString) => new Uri(uriString ?? throw new ArgumentNullException(nameof(uriString)));
		public override string ToString() => text;
	}
}

namespace Android.Graphics
{
	public enum TypefaceStyle { Normal = 0, Bold = 1 }

	public class Typeface : Java.Lang.Object
	{
		Typeface() { }
		public static Typeface CreateFromAsset(Content.Res.AssetManager mgr, string path) =>
			File.Exists(Content.Res.AssetManager.PathOf(path)) ? new Typeface() : throw new Java.Lang.RuntimeException("Font asset not found " + path);
	}

	public struct Color
	{
		readonly uint argb;
		public Color(uint argb) { this.argb = argb; }
		public static Color White => new Color(0xFFFFFFFF);
		public static Color Blue => new Color(0xFF0000FF);
		public static Color Gray => new Color(0xFF888888);
		public static Color Red => new Color(0xFFFF0000);
		public static Color Transparent => new Color(0);
	}

	public sealed class Bitmap : Java.Lang.Object { }
}

namespace Android.Text
{
	[Flags] public enum InputTypes { TextVariationPersonName = 0x60 }
}

namespace Android
{
	/// <summary>Android's own resources (android.R).</summary>
	public sealed class Resource
	{
		public sealed class String { public const int DialogAlertTitle = 0x01040014, UnknownName = 0x0104000e; }
		public sealed class Drawable { public const int IcDialogAlert = 0x01080027, IcDialogInfo = 0x0108009b; }
	}
}
