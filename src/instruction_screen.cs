/*
 * Instruction screen that checks the network once, when it is created, and wires the proceed area
 * to one of two handlers. Online, a tap opens Activity1. Offline, the clickit prompt is hidden and
 * each tap only shows the connectivity message. The choice is made once, so a connection gained
 * later does not change the handler until the activity is created again.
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
	[Activity(Label = "Cyvonix Activate", MainLauncher = false, Icon = "@drawable/icon", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class instruction_screen : Activity
	{
		Typeface tf;

		protected override void OnCreate (Bundle bundle)
		{	
			base.OnCreate (bundle);
			// This must come before SetContentView, because Android rejects window features
			// requested after the content is set.
			RequestWindowFeature(WindowFeatures.NoTitle);	
			SetContentView (Resource.Layout.instruction_screen);
			tf = Typeface.CreateFromAsset(Assets,"Fonts/arial.ttf");

			var connectivityManager = (ConnectivityManager)GetSystemService(ConnectivityService);
			bool canConnect = false;

			var activeConnection = connectivityManager.ActiveNetworkInfo;
			// A null ActiveNetworkInfo means there is no default network, which counts as offline.
			if ((activeConnection != null) && activeConnection.IsConnected)
			{
				canConnect = true;
			}

			LinearLayout lv = FindViewById<LinearLayout> (Resource.Id.proceed);
			TextView clickit = FindViewById<TextView>(Resource.Id.clickit);
			clickit.SetTypeface(tf, TypefaceStyle.Normal);
			if (canConnect) {
				lv.Click+=new EventHandler(lv_Click);
			} else {
				// Invisible rather than Gone, so the prompt still takes its space and the layout
				// does not shift.
				clickit.Visibility = ViewStates.Invisible;
				lv.Click+=new EventHandler(lv_Click2);
			}

			TextView header = FindViewById<TextView>(Resource.Id.header);
			header.SetTypeface(tf, TypefaceStyle.Normal);
			header.SetTextColor (Android.Graphics.Color.White);
			TextView hartmanInfo = FindViewById<TextView>(Resource.Id.hartmanInfo);
			hartmanInfo.SetTypeface(tf, TypefaceStyle.Normal);
			hartmanInfo.SetTextColor (Android.Graphics.Color.White);
		}

		void lv_Click (object sender, EventArgs e)
		{
			var intent3 = new Intent(this, typeof(Activity1));
			StartActivity(intent3);
		}

		void lv_Click2 (object sender, EventArgs e)
		{
			messagebox ("You appear to have lost internet connectivity, please check and try again.");
		}

		/// <summary>
		/// Show does not block, so the method returns tst before any tap, while it is false.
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
