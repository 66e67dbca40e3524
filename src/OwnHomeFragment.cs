/*
 * Login screen hosted as a Fragment. It inflates the error_screen layout, applies one font to its
 * fields and disables the login button when no network is connected. On click it checks the
 * network again, validates the patient ID and passcode, stores both in dataStore, builds the web
 * service proxy with lws.loadws and sends them to getIVR_AndroidN. The first '~'-separated field
 * of the reply decides the next step: a message for an invalid login, smsEmail or
 * own_home_activate for a device that is not yet activated, and error_screen for any other status.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Net;

namespace android_activate
{
	class OwnHomeFragment : Android.App.Fragment
	{
		/// <summary>
		/// Loaded once in OnCreateView and reused by login_Click, which styles the fields again
		/// after looking them up.
		/// </summary>
		Typeface tf;
		/// <summary>
		/// Kept from OnCreateView because a Fragment has no FindViewById of its own, so login_Click
		/// finds its widgets through this inflated view.
		/// </summary>
		View view;

		public override Android.Views.View OnCreateView (Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
		{	
			base.OnCreateView (inflater, container, savedInstanceState);
			// attachToRoot is false because the container adds the returned view itself.
			view = inflater.Inflate (Resource.Layout.error_screen,container,false);
			//Fonts
			tf = Typeface.CreateFromAsset(Activity.Assets,"Fonts/arial.ttf");
			//check internet
			var connectivityManager = (ConnectivityManager)Activity.GetSystemService(Android.Content.Context.ConnectivityService);
			bool canConnect = false;

			var activeConnection = connectivityManager.ActiveNetworkInfo;
			// ActiveNetworkInfo is null when there is no default network, so canConnect becomes
			// true only when a network exists and reports itself connected.
			if ((activeConnection != null) && activeConnection.IsConnected)
			{
				canConnect = true;
			}
			if (!canConnect)
			{
				Button b = view.FindViewById<Button>(Resource.Id.ohbuttonKL);
				b.SetTypeface(tf, TypefaceStyle.Normal);
				messagebox ("You appear to have lost internet connectivity, please check and try again.");
				// A disabled button delivers no clicks, so the handler attached below cannot run
				// while the button stays disabled.
				b.Enabled = false;
			}

			TextView ohlogin = view.FindViewById<TextView> (Resource.Id.ohlogin);
			ohlogin.SetTypeface(tf , TypefaceStyle.Normal);
			TextView ohpasscode = view.FindViewById<TextView> (Resource.Id.ohpasscode);
			ohpasscode.SetTypeface(tf, TypefaceStyle.Normal);
			TextView ohpickd = view.FindViewById<TextView>(Resource.Id.ohpickd);
			ohpickd.SetTypeface(tf, TypefaceStyle.Normal);
			TextView ohpickd2 = view.FindViewById<TextView>(Resource.Id.ohpickd2);
			ohpickd2.SetTypeface(tf, TypefaceStyle.Normal);
			TextView ohpickd3= view.FindViewById<TextView>(Resource.Id.ohpickd3);
			ohpickd3.SetTypeface(tf, TypefaceStyle.Normal);
			Button ohButtonKL = view.FindViewById<Button>(Resource.Id.ohbuttonKL);
			ohButtonKL.SetTypeface(tf, TypefaceStyle.Normal);
			ohButtonKL.Clickable = true;
			ohButtonKL.Click += new EventHandler(login_Click);
			return view;
		}

		void login_Click (object sender, EventArgs e)
		{
			var connectivityManager = (ConnectivityManager)Activity.GetSystemService(Android.Content.Context.ConnectivityService);
			bool canConnect = false;

			var activeConnection = connectivityManager.ActiveNetworkInfo;
			if ((activeConnection != null) && activeConnection.IsConnected)
			{
				canConnect = true;
			}
			if (!canConnect)
			{
				Button b = view.FindViewById<Button>(Resource.Id.ohbuttonKL);
				b.SetTypeface(tf, TypefaceStyle.Normal);
				messagebox ("You appear to have lost internet connectivity, please check and try again.");
				b.Enabled = false;
				return;
			}
			TextView ohLogin = view.FindViewById<TextView> (Resource.Id.ohlogin);
			ohLogin.SetTypeface(tf , TypefaceStyle.Normal);
			TextView ohPasscode = view.FindViewById<TextView> (Resource.Id.ohpasscode);
			ohPasscode.SetTypeface(tf, TypefaceStyle.Normal);
			if (ohLogin.Text.Trim() == "") {
				messagebox ("Patient ID error");
				return;
			}
			// Lengths are counted after trimming. For example, " 1234567 " counts 7 and passes,
			// while 6 or 9 characters fail. An empty ID never gets here because the check above
			// returns first.
			if ((ohLogin.Text.Trim().Length != 7) && (ohLogin.Text.Trim().Length != 8)) {
				messagebox ("Patient ID needs either 7 or 8 characters!");
				return;
			}
			if (ohPasscode.Text.Trim() == "") {
				messagebox ("Passcode Error");
				return;
			}
			if (ohPasscode.Text.Trim().Length != 7) {
				messagebox ("Passcode needs 7 characters!");
				return;
			}
			// These values must be stored before lws.loadws runs, because loadws builds
			// dataStore.credentials from part1 and part2.
			dataStore.part1 = ohLogin.Text.Trim ();
			dataStore.part2 = ohPasscode.Text.Trim ();

			androidActivate.androidActivateN lws = android_activate.lws.loadws ();
			string[] logonStatus;
			try {
				androidActivate.hartDataMobile logstat = lws.getIVR_AndroidN (ohLogin.Text.Trim (), ohPasscode.Text.Trim (), dataStore.credentials);
				// For example, "NOTACTIVATED~x~y" splits into three fields. A reply without '~'
				// gives a one-element array.
				logonStatus = logstat.stringy.Split ('~');
			} catch (Exception e6) {
				// A failed call, or a reply with no text, ends here. The exception message is
				// appended directly after the text, with no separator.
				messagebox ("An error has been enountered contacting Cyvonix Servers, please try again" + e6.Message);
				return;
			}

			// This is set before the status is examined, so it holds "OH" whichever branch
			// follows.
			dataStore.ohch = "OH";
			switch (logonStatus [0].Trim ().ToUpper ()) {
			case "INVALIDLOGIN":
				messagebox ("Invalid Login!");
				return;
			case "NOTACTIVATED":
				// A "NOTACTIVATED" reply must carry the next delivery date in field 1 and the
				// client ID in field 2; a shorter reply or an unparsable date shows the error.
				try {
					dataStore.nextdel = Convert.ToDateTime (logonStatus [1].Trim ());
					dataStore.clientid = logonStatus [2].Trim ();
				} catch (Exception e7) {
					messagebox ("An error has been enountered contacting Cyvonix Servers, please try again" + e7.Message);
					return;
				}
				// devStorage is dereferenced here, so it must already be loaded. An unvalidated
				// device opens smsEmail and stops; a validated one breaks out to open
				// own_home_activate.
				if (!dataStore.devStorage.validated) {
					var intent5 = new Intent (Activity, typeof(smsEmail));
					StartActivity (intent5);
					return;
				} else
					break;
			default:
				var intent3 = new Intent (Activity, typeof(error_screen));
				// Any other status is passed on as "STATUS~DETAIL"; a reply with no '~' has an
				// empty detail.
				intent3.PutExtra ("ERROR", logonStatus [0].Trim ().ToUpper () + "~" + (logonStatus.Length > 1 ? logonStatus [1].Trim ().ToUpper () : ""));
				StartActivity (intent3);
				return;
			}
			// Only the NOTACTIVATED case on a validated device reaches this line; every other path
			// has already returned.
			var intent = new Intent (Activity, typeof(own_home_activate));//<- the activity you want to switch to
			StartActivity (intent);
		}

		/// <summary>
		/// AlertDialog.Show returns without waiting for the user, so tst is returned while it is
		/// still false. The OK handler sets it only after the method has finished.
		/// </summary>
		public bool messagebox(string message)
		{
			bool tst = false;
			AlertDialog.Builder alert = new AlertDialog.Builder (Activity);
			alert.SetTitle (Android.Resource.String.DialogAlertTitle);
			alert.SetIcon (Android.Resource.Drawable.IcDialogAlert);
			alert.SetMessage(message);
			alert.SetPositiveButton ("OK", (sender, e) => {
				tst = true;
			});
			alert.Show();
			return tst;
		}
	}
}
