/*
 * Activity form of the login screen. It uses the same error_screen layout and the same rules as
 * OwnHomeFragment, but finds views on itself. OnCreate styles the fields, turns the first two
 * header texts white and disables login when offline. login_Click runs its checks in order
 * (network, patient ID present and 7 or 8 characters, passcode present and exactly 7) and stops
 * with a message at the first failure. Only after all checks pass does it store the values, call
 * getIVR_AndroidN and act on the reply status.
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
	[Activity(Label = "My Activity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class own_home : Activity
	{
		Typeface tf;

		protected override void OnCreate (Bundle bundle)
		{	
			base.OnCreate (bundle);
			RequestWindowFeature(WindowFeatures.NoTitle);	

			SetContentView (Resource.Layout.error_screen);
			//Fonts
			tf = Typeface.CreateFromAsset(Assets,"Fonts/arial.ttf");
			//check internet
			var connectivityManager = (ConnectivityManager)GetSystemService(ConnectivityService);
			bool canConnect = false;

			var activeConnection = connectivityManager.ActiveNetworkInfo;
			// Both tests are needed: ActiveNetworkInfo is null when no default network exists.
			if ((activeConnection != null) && activeConnection.IsConnected)
			{
				canConnect = true;
			}
			if (!canConnect)
			{
				Button button = FindViewById<Button> (Resource.Id.ohbuttonKL);
				button.SetTypeface(tf, TypefaceStyle.Normal);
				messagebox ("You appear to have lost internet connectivity, please check and try again.");
				// While the button stays disabled, login_Click cannot run on this screen.
				button.Enabled = false;
			}

			TextView ohlogin = FindViewById<TextView> (Resource.Id.ohlogin);
			ohlogin.SetTypeface(tf , TypefaceStyle.Normal);
			TextView ohpasscode = FindViewById<TextView> (Resource.Id.ohpasscode);
			ohpasscode.SetTypeface(tf, TypefaceStyle.Normal);
			TextView ohheader1 = FindViewById<TextView>(Resource.Id.ohpickd);
			ohheader1.SetTypeface(tf, TypefaceStyle.Normal);
			ohheader1.SetTextColor (Android.Graphics.Color.White);
			TextView ohheader2 = FindViewById<TextView>(Resource.Id.ohpickd2);
			ohheader2.SetTypeface(tf, TypefaceStyle.Normal);
			ohheader2.SetTextColor (Android.Graphics.Color.White);
			TextView ohheader3 = FindViewById<TextView>(Resource.Id.ohpickd3);
			ohheader3.SetTypeface(tf, TypefaceStyle.Normal);
			Button ohButtonKL = FindViewById<Button>(Resource.Id.ohbuttonKL);
			ohButtonKL.SetTypeface(tf, TypefaceStyle.Normal);
			ohButtonKL.Clickable = true;
			ohButtonKL.Click+=new EventHandler(login_Click);
		}



		void login_Click (object sender, EventArgs e)
		{
			var connectivityManager = (ConnectivityManager)GetSystemService(ConnectivityService);
			bool canConnect = false;

			var activeConnection = connectivityManager.ActiveNetworkInfo;
			if ((activeConnection != null) && activeConnection.IsConnected)
			{
				canConnect = true;
			}
			if (!canConnect)
			{
				Button button = FindViewById<Button> (Resource.Id.ohbuttonKL);
				button.SetTypeface(tf, TypefaceStyle.Normal);
				messagebox ("You appear to have lost internet connectivity, please check and try again.");
				// The button is disabled on a failed click too, so later taps on this screen do
				// nothing.
				button.Enabled = false;
				return;
			}
			TextView ohLogin = FindViewById<TextView> (Resource.Id.ohlogin);
			ohLogin.SetTypeface(tf , TypefaceStyle.Normal);
			TextView ohPasscode = FindViewById<TextView> (Resource.Id.ohpasscode);
			ohPasscode.SetTypeface(tf, TypefaceStyle.Normal);
			if (ohLogin.Text.Trim() == "") {
				messagebox ("Patient ID error");
				return;
			}
			// For example, "12345678" (8 characters) passes and "123456" (6 characters) fails;
			// spaces at the ends are not counted.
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
			// Stored before the next call because lws.loadws derives dataStore.credentials from
			// part1 and part2.
			dataStore.part1 = ohLogin.Text.Trim ();
			dataStore.part2 = ohPasscode.Text.Trim ();

			androidActivate.androidActivateN lws = android_activate.lws.loadws ();
			string[] logonStatus;
			try {
				androidActivate.hartDataMobile logstat = lws.getIVR_AndroidN(ohLogin.Text.Trim(), ohPasscode.Text.Trim(),dataStore.credentials);
				// Splits the reply text into a status field and detail fields.
				logonStatus =  logstat.stringy.Split('~');
			} catch (Exception e6) {
				// Covers both a failed service call and a reply whose text is null.
				messagebox ("An error has been enountered contacting Cyvonix Servers, please try again" + e6.Message);
				return;
			}
			dataStore.ohch = "OH";
			// The comparison is made after trimming and upper-casing, so a status in any letter
			// case matches.
			switch (logonStatus [0].Trim ().ToUpper ()) {
			case "INVALIDLOGIN":
				messagebox ("Invalid Login!");
				return;
			case "NOTACTIVATED":
				// Expects "NOTACTIVATED~date~clientid"; missing fields, or a date that
				// Convert.ToDateTime cannot parse under the current culture, show the error.
				try {
					dataStore.nextdel = Convert.ToDateTime (logonStatus [1].Trim ());
					dataStore.clientid = logonStatus [2].Trim ();
				} catch (Exception e7) {
					messagebox ("An error has been enountered contacting Cyvonix Servers, please try again" + e7.Message);
					return;
				}
				// An unvalidated device opens smsEmail and returns. A validated one leaves the
				// switch and continues to own_home_activate.
				if (!dataStore.devStorage.validated) {
					var intent5 = new Intent (this, typeof(smsEmail));
					StartActivity (intent5);
					return;
				} else
					break;
			default:
				var intent3 = new Intent (this, typeof(error_screen));
				// A one-field reply is passed on with an empty detail.
				intent3.PutExtra ("ERROR", logonStatus [0].Trim ().ToUpper () + "~" + (logonStatus.Length > 1 ? logonStatus [1].Trim ().ToUpper () : ""));
				StartActivity (intent3);
				return;
			}
			// Only a NOTACTIVATED reply on a validated device gets this far.
			var intent = new Intent (this, typeof(own_home_activate));
			StartActivity (intent);
		}

		/// <summary>
		/// Show returns at once, so the value returned is false whatever the user later taps.
		/// </summary>
		public bool messagebox(string message)
		{
			bool tst = false;
			AlertDialog.Builder alert = new AlertDialog.Builder (this);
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
