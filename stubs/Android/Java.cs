// Stand-in of Android's Java runtime for the app running under Mono: Java.Lang.Object, the exceptions Android throws, and the small namespaces the app imports.
using System;

namespace Java.Lang
{
	/// <summary>Base of every Android object. A .NET value (an adapter's string item) converts to one and gives its text back.</summary>
	public class Object : IDisposable
	{
		readonly object value;
		public Object() { }
		internal Object(object value) { this.value = value; }
		public static implicit operator Object(string s) => s == null ? null : new Object(s);
		public override string ToString() => value != null ? value.ToString() : GetType().FullName + "@" + GetHashCode().ToString("x");
		public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
		protected virtual void Dispose(bool disposing) { }
	}

	public class RuntimeException : System.Exception { public RuntimeException(string message) : base(message) { } }
	public class SecurityException : RuntimeException { public SecurityException(string message) : base(message) { } }
	public class IllegalArgumentException : RuntimeException { public IllegalArgumentException(string message) : base(message) { } }
	public class IllegalStateException : RuntimeException { public IllegalStateException(string message) : base(message) { } }
}

namespace Java.Util { }
namespace Java.Text { }

namespace Android.Runtime
{
	/// <summary>Names the app's Resource class; the inflater finds layouts, ids and drawables through it.</summary>
	[AttributeUsage(AttributeTargets.Assembly)]
	public sealed class ResourceDesignerAttribute : Attribute
	{
		public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
		public string FullName { get; }
		public bool IsApplication { get; set; }
	}
}

namespace Android.Util
{
	public class AndroidRuntimeException : Java.Lang.RuntimeException { public AndroidRuntimeException(string message) : base(message) { } }
	public class DisplayMetrics : Java.Lang.Object { public float Density => 2f; }
}

namespace Android.OS
{
	public sealed class Bundle : Java.Lang.Object { }
	public interface IBinder { }
}
