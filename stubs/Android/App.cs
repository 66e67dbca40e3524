// Stand-in of Android's activities, fragments and dialogs for the app running under Mono.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
		public string Icon { get; set; }
		public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
	}

	public class Activity : Context
	{
		bool noTitle;
		ActionBar actionBar;
		LayoutInflater inflater;
		FragmentManager fragments;
		internal View Content;
		internal readonly List<AlertDialog> Dialogs = new List<AlertDialog>();

		public Intent Intent { get; set; }
		public LayoutInflater LayoutInflater => inflater ?? (inflater = new LayoutInflater());
		public FragmentManager FragmentManager => fragments ?? (fragments = new FragmentManager(this));
		/// <summary>The window's own bar, none after NoTitle; SetActionBar puts a toolbar there.</summary>
		public ActionBar ActionBar => actionBar ?? (noTitle ? null : actionBar = new ActionBar());

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		/// <summary>
		/// Always passes a null bundle, as on a first launch; Android passes the saved state when
		/// it re-creates an activity.
		/// </summary>
		internal void Create() => OnCreate(null);

		public bool RequestWindowFeature(WindowFeatures featureId)
		{
			if (Content != null) throw new Util.AndroidRuntimeException("requestFeature() must be called before adding content");
			noTitle |= featureId == WindowFeatures.NoTitle;
			return true;
		}
		public void SetContentView(int layoutResID) => Content = LayoutInflater.Inflate(layoutResID, null);
		/// <summary>
		/// The toolbar argument is ignored here: a bare ActionBar replaces the window's bar, and
		/// its Title does not reach the toolbar. Android makes the given toolbar itself the action
		/// bar.
		/// </summary>
		public void SetActionBar(Toolbar toolbar) => actionBar = new ActionBar();
		public View FindViewById(int id) => Content?.FindViewById(id);
		public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
		/// <summary>The host has one UI thread, and this is it.</summary>
		public void RunOnUiThread(Action action) => action();
		public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
		public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
	}

	public class ActionBar : Java.Lang.Object { public string Title { get; set; } }

	public class Fragment : Java.Lang.Object
	{
		public Activity Activity { get; internal set; }
		public View View { get; internal set; }
		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public void StartActivity(Intent intent) =>
			(Activity ?? throw new Java.Lang.IllegalStateException($"Fragment {GetType().Name} not attached to Activity")).StartActivity(intent);
	}

	public class FragmentManager : Java.Lang.Object
	{
		readonly Activity activity;
		readonly List<(int container, Fragment fragment)> added = new List<(int, Fragment)>();
		internal FragmentManager(Activity activity) { this.activity = activity; }
		public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

		internal void Run(bool replace, int containerId, Fragment fragment)
		{
			var container = activity.FindViewById(containerId) as ViewGroup ?? throw new Java.Lang.IllegalArgumentException(
				$"No view found for id 0x{containerId:x} ({Designer.Name("Id", containerId)}) for fragment {fragment.GetType().Name}");
			if (replace)
				foreach (var old in added.Where(a => a.container == containerId).ToList()) { container.RemoveView(old.fragment.View); added.Remove(old); }
			fragment.Activity = activity;
			added.Add((containerId, fragment));
			fragment.View = fragment.OnCreateView(activity.LayoutInflater, container, null);
			if (fragment.View != null) container.AddView(fragment.View);
		}
	}

	/// <summary>Commit queues the operations; they run once the handler that committed has returned.</summary>
	public class FragmentTransaction : Java.Lang.Object
	{
		readonly FragmentManager manager;
		readonly List<Action> ops = new List<Action>();
		bool committed;
		internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }
		public FragmentTransaction Add(int containerViewId, Fragment fragment) { ops.Add(() => manager.Run(false, containerViewId, fragment)); return this; }
		public FragmentTransaction Replace(int containerViewId, Fragment fragment) { ops.Add(() => manager.Run(true, containerViewId, fragment)); return this; }
		public int Commit()
		{
			if (committed) throw new Java.Lang.IllegalStateException("commit already called");
			committed = true;
			Phone.Post(() => ops.ForEach(op => op()));
			// Returns 0 here. Android returns the back stack entry's id after AddToBackStack, and
			// a negative number otherwise.
			return 0;
		}
	}

	/// <summary>Shown on its activity's screen until `ok` (positive button, then dismiss) or `back`.</summary>
	public class AlertDialog : Java.Lang.Object
	{
		readonly Activity owner;
		readonly EventHandler<DialogClickEventArgs> positive;
		internal readonly string Message;
		AlertDialog(Activity owner, string message, EventHandler<DialogClickEventArgs> positive) { this.owner = owner; Message = message; this.positive = positive; }

		public void Show() { if (!owner.Dialogs.Contains(this)) owner.Dialogs.Add(this); }
		public void Dismiss() => owner.Dialogs.Remove(this);
		internal void ClickPositive() { positive?.Invoke(this, new DialogClickEventArgs(-1)); Dismiss(); }

		public class Builder : Java.Lang.Object
		{
			readonly Context context;
			string message;
			EventHandler<DialogClickEventArgs> positive;
			public Builder(Context context) { this.context = context; }
			/// <summary>
			/// The title and icon ids are ignored here, so a dialog carries only its message and
			/// positive handler, whereas Android shows both.
			/// </summary>
			public Builder SetTitle(int titleId) => this;
			public Builder SetIcon(int iconId) => this;
			public Builder SetMessage(string message) { this.message = message; return this; }
			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { positive = handler; return this; }
			public AlertDialog Create() => new AlertDialog(context as Activity
				?? throw new Util.AndroidRuntimeException("Unable to add window -- token null is not for an application"), message, positive);
			public AlertDialog Show() { var dialog = Create(); dialog.Show(); return dialog; }
		}
	}
}
