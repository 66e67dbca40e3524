/*
 * Launch screen. When online it fetches HTML from the service through lws.loadws and shows it in a
 * WebView; when offline it shows a fixed notice instead. Link taps in the page go through
 * MyWebViewClient, which opens an address supplied by the service, places a phone call or moves to
 * instruction_screen. A tap on the proceed area also opens instruction_screen.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;

namespace android_activate
{
	[Activity(Label = "Cyvonix Activate", MainLauncher = true, Icon = "@drawable/icon", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class marketing : Activity
	{
		Typeface tf;
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			RequestWindowFeature(WindowFeatures.NoTitle);
			tf = Typeface.CreateFromAsset(Assets,"Fonts/arial.ttf");
			SetContentView (Resource.Layout.marketing);

			var connectivityManager = (Android.Net.ConnectivityManager)GetSystemService(ConnectivityService);

			string html = "";
		
			var activeConnection = connectivityManager.ActiveNetworkInfo;
			if ((activeConnection != null) && activeConnection.IsConnected)
			{
				// If no login has stored part1 yet, loadws catches the failure and leaves
				// dataStore.credentials as "". getMarketingText does not use the credentials.
				androidActivate.androidActivateN lws = android_activate.lws.loadws ();
				// The proxy method returns the HTML directly, so OnCreate waits for the service
				// before the screen is shown.
				html = lws.getMarketingText ();
			} else {
				html = "<center>No internet connection - Please check</center>";
			}
			Android.Webkit.WebView webView = FindViewById<Android.Webkit.WebView> (Resource.Id.Webby);
			webView.SetBackgroundColor (Color.Transparent);
			// Enabled so that scripts in the fetched HTML can run.
			webView.Settings.JavaScriptEnabled = true;
			webView.SetWebViewClient (new MyWebViewClient (this));
			// Loaded as plain UTF-8 markup, not as URL-encoded data, so characters such as '#' or
			// '%' in the HTML are shown as they are.
			webView.LoadDataWithBaseURL(null, html, "text/html", "utf-8", null);

			TextView header = FindViewById<TextView>(Resource.Id.header);
			header.SetTypeface(tf, TypefaceStyle.Normal);
	
			LinearLayout proceed = FindViewById<LinearLayout>(Resource.Id.proceed);
			proceed.Click += new EventHandler(Lv_Click);
		}
			
		void Lv_Click(object sender, EventArgs e)
		{
			var intent3 = new Intent(this, typeof(instruction_screen));
			StartActivity(intent3);
		}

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

	/// <summary>
	/// Keeps the context passed in, so it can start intents for links tapped in the page.
	/// </summary>
	public class MyWebViewClient : Android.Webkit.WebViewClient
	{
		string Url;
		Android.Content.Context parent;

		public MyWebViewClient (Android.Content.Context _parent)
		{
			parent =_parent;
		}

		/// <summary>
		/// Checked in order: any link containing "cyvonix" opens the address returned by the
		/// service, so a "tel:" or "nextpage" link that also contains "cyvonix" never reaches its
		/// own branch.
		/// </summary>
		public override bool ShouldOverrideUrlLoading (Android.Webkit.WebView view, string url)
		{
			if (url.Contains ("cyvonix")) {
				// Each such tap builds a new proxy and asks the service for the target address,
				// then hands the address to whatever app handles ACTION_VIEW.
				androidActivate.androidActivateN lws = android_activate.lws.loadws ();
				string theurl = lws.getCyvonixDirect ();
				var uri = Android.Net.Uri.Parse(theurl);
				var intent = new Intent(Intent.ActionView, uri);
				parent.StartActivity (intent);
				return true;
			}

			if (url.StartsWith ("tel:")) {
				// ACTION_CALL places the call at once rather than opening the dialer; Android
				// allows this only when the app holds the CALL_PHONE permission.
				var t = new Intent (Intent.ActionCall, Android.Net.Uri.Parse (url));
				parent.StartActivity (t);
				return true;
			}

			if (url.Contains ("nextpage")) {
				var t = new Intent (parent, typeof(instruction_screen));
				parent.StartActivity (t);
				return true;
			}

			// Returning true for every other link stops the WebView from loading it, so those taps
			// do nothing.
			return true;
		}



		/// <summary>
		/// This override and the two below only call the base class.
		/// </summary>
		public override void OnPageStarted (Android.Webkit.WebView view, string url, Android.Graphics.Bitmap favicon)
		{
			base.OnPageStarted (view, url, favicon);
		}

		public override void OnPageFinished (Android.Webkit.WebView view, string url)
		{
			base.OnPageFinished (view, url);
		}

		public override void OnReceivedError (Android.Webkit.WebView view, Android.Webkit.ClientError errorCode, string description, string failingUrl)
		{
			base.OnReceivedError (view, errorCode, description, failingUrl);
		}
	}
}
