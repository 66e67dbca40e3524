/*
 * Activation screen shown after a NOTACTIVATED login. It starts from dataStore.nextdel, hides the
 * catalog offer if one was requested within the last 365 days, and, when online, asks getDates for
 * candidate delivery dates. These fill a spinner as "DayOfWeek - dd MMM yyyy" text. Choosing an
 * entry parses that text back into nextdel. The button sends the client ID, the chosen date, the
 * entered name and the catalog choice to activateIVRN; a "DONE" reply opens thankyou_screen.
 */
using System;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using Android.Net;
using System.Collections.Generic;
using System.Linq;

namespace android_activate
{
	[Activity(Label = "Cyvonix Activate", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class own_home_activate : Activity
	{
		/// <summary>
		/// The spinner text as shown. It is set only by spinner_ItemSelected and passed on as the
		/// NEXTDEL extra.
		/// </summary>
		string pickedDate;
		string patientID;
		/// <summary>
		/// Starts as dataStore.nextdel and is replaced on each spinner selection; button_Click
		/// sends whatever value it holds.
		/// </summary>
		DateTime nextdel;
		Typeface tf;

		protected override void OnCreate (Bundle bundle)
		{	
			base.OnCreate (bundle);
			RequestWindowFeature(WindowFeatures.NoTitle);
			SetContentView (Resource.Layout.own_home_activate);
			tf = Typeface.CreateFromAsset(Assets,"Fonts/arial.ttf");
			Button button = FindViewById<Button>(Resource.Id.ohbuttonKL);
			button.SetTypeface(tf, TypefaceStyle.Normal);
			button.Click += new EventHandler(button_Click);



			nextdel = dataStore.nextdel;
			TextView ohtitle = FindViewById<TextView>(Resource.Id.header);
			ohtitle.SetTypeface(tf, TypefaceStyle.Normal);
			TextView ohheader1 = FindViewById<TextView>(Resource.Id.ohpickd);
			ohheader1.SetTypeface(tf, TypefaceStyle.Normal);
			TextView ohheader2 = FindViewById<TextView>(Resource.Id.ohpickd2);
			ohheader2.SetTypeface(tf, TypefaceStyle.Normal);
			TextView ohCodename = FindViewById<TextView>(Resource.Id.name);
			ohCodename.SetTypeface(tf, TypefaceStyle.Normal);
			TextView ohheader3 = FindViewById<TextView>(Resource.Id.ohpickd3);
			ohheader3.SetTypeface(tf, TypefaceStyle.Normal);
			CheckBox tic = FindViewById<CheckBox>(Resource.Id.tic);
			LinearLayout lin = FindViewById<LinearLayout>(Resource.Id.linearLayout3);
			// For example, a catalog requested 100 days ago is after the cutoff, so the offer is
			// hidden. One requested 400 days ago is before the cutoff, so the offer stays visible.
			if (dataStore.devStorage.catalogRequest > DateTime.Now.AddDays (-365)) {
				lin.Visibility = ViewStates.Gone;
			} 
			// check internet: offline, the button is disabled and the dates are not fetched
			var connectivityManager = (ConnectivityManager)GetSystemService(ConnectivityService);
			var activeConnection = connectivityManager.ActiveNetworkInfo;
			if ((activeConnection == null) || !activeConnection.IsConnected)
			{
				messagebox ("You appear to have lost internet connectivity, please check and try again.");
				button.Enabled = false;
				return;
			}
			androidActivate.androidActivateN lws = android_activate.lws.loadws ();
			// Day, month and year are sent as separate unpadded numbers; for example, day 5 is
			// sent as "5".
			androidActivate.hartDataMobile rets = lws.getDates (nextdel.Day.ToString (), nextdel.Month.ToString (), nextdel.Year.ToString (), dataStore.clientid, dataStore.credentials);
			// Each '~'-separated field of the reply must parse as a date, because the loop below
			// converts every field.
			string[] nextdelforyou = rets.stringy.Split ('~');
			int count = 0;
			foreach (string date in nextdelforyou) {
				// Replaces each entry in place. The weekday name and the dd MMM yyyy date contain
				// no '-', so spinner_ItemSelected can split on the single '-' and read the date
				// from part 1.
				nextdelforyou[count] = Convert.ToDateTime(date).DayOfWeek.ToString() + " - " + Convert.ToDateTime(date).ToString("dd MMM yyyy");
				count++;
			}
			Spinner spinner = FindViewById<Spinner>(Resource.Id.spinner2);
			// The adapter copies the strings into its own list.
			var arrayAdapter = new SpinnerAdapter<string>(nextdelforyou, this, tf);
			spinner.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(spinner_ItemSelected);
			spinner.Adapter = arrayAdapter;
			// Puts focus on the name box and opens the soft keyboard so the user can type the name
			// at once.
			ShowKeyboard(ohCodename, this);
		}

		public void close_window() {
		}

		void button_Click (object sender, EventArgs e)
		{
			// check internet
			var connectivityManager = (ConnectivityManager)GetSystemService(ConnectivityService);
			bool canConnect = false;

			var activeConnection = connectivityManager.ActiveNetworkInfo;
			if ((activeConnection != null) && activeConnection.IsConnected)
			{
				canConnect = true;
			}
			if (!canConnect)
			{
				messagebox ("You appear to have lost internet connectivity, please check and try again.");
				Button button = FindViewById<Button>(Resource.Id.ohbuttonKL);
				button.Enabled = false;
				return;
			}
			//continue
			TextView ohCodename = FindViewById<TextView> (Resource.Id.name);
			// An empty name turns the field red and moves focus to it. Nothing here resets the
			// colour after the name is filled in.
			if (ohCodename.Text.Trim() == "") {
				messagebox ("You need to enter your name to activate!");
				ohCodename.SetBackgroundColor (Android.Graphics.Color.Red);
				ohCodename.RequestFocus();
				return;
			}
			//Serialize catalog request
			androidActivate.androidActivateN lws = android_activate.lws.loadws ();
			CheckBox tic = FindViewById<CheckBox>(Resource.Id.tic);
			// The catalog request is saved before activation is attempted, so it stays saved
			// whatever the reply is.
			if (tic.Checked) {
				serializer sea = new serializer();
				dataStore.devStorage.catalogRequest = DateTime.Now;
				sea.saveStorage();
			}
			// Sends nextdel, which comes from the spinner selection; only a reply of "DONE" opens
			// the thank-you screen, any other reply is shown as an error.
			androidActivate.hartDataMobile ret = lws.activateIVRN (dataStore.clientid , nextdel.ToString ("dd MMM yyyy"), ohCodename.Text.Trim (), tic.Checked,dataStore.credentials);
			string result = ret.stringy.Trim ();
			if (result.ToUpper () != "DONE") {
				messagebox ("ERROR : " + result);
				return;
			}
			var intent = new Intent (this, typeof(thankyou_screen));
			// Passes the displayed text, such as "DayOfWeek - dd MMM yyyy", not the parsed date.
			intent.PutExtra ("NEXTDEL", pickedDate);
			// Uses the name box's window token, so the keyboard is hidden before this activity is
			// left.
			HideKeyboard(ohCodename, this);
			StartActivity (intent);
		}
		void spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e) {
			Spinner spinner = (Spinner)sender;
			pickedDate = spinner.GetItemAtPosition (e.Position).ToString ();
			// For example, text of the form "Weekday - dd MMM yyyy" splits into two parts, and
			// part 1, trimmed, is parsed under the current culture.
			nextdel = Convert.ToDateTime (pickedDate.Trim ().Split ('-') [1].Trim ());
		}

		/// <summary>
		/// Show is non-blocking, so this method returns false before the user can press OK.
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

		/// <summary>
		/// Focus is requested first so that the soft input attaches to this view.
		/// </summary>
		public static void ShowKeyboard(View pView, Context cont)
		{
			pView.RequestFocus();
			InputMethodManager imm = cont.GetSystemService(Context.InputMethodService) as InputMethodManager;
			imm.ShowSoftInput(pView, ShowFlags.Forced);
			imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
		}

		/// <summary>
		/// Uses the view's window token, so the view must be attached to a window.
		/// </summary>
		public static void HideKeyboard (View pView, Context cont)
		{
			InputMethodManager imm = cont.GetSystemService(Context.InputMethodService) as InputMethodManager;
			imm.HideSoftInputFromWindow(pView.WindowToken, HideSoftInputFlags.None);
		}
	}



	/// <summary>
	/// Spinner adapter that turns every item into its string form at construction. It inflates
	/// spinner_item rows styled with the given font and the Background colour.
	/// </summary>
	public class SpinnerAdapter<T> : BaseAdapter, Android.Widget.ISpinnerAdapter
	{
		List<string> items;
		Activity context;
		Typeface itf;
		public SpinnerAdapter(T[] items, Activity context,Typeface tf)
		{
			this.items = new List<string>();
			foreach (T item in items) {
				this.items.Add (item.ToString ());
			}
			this.context = context;
			itf = tf;
		}
		/// <summary>
		/// The string is returned as the Java object the spinner reads back through
		/// GetItemAtPosition.
		/// </summary>
		public override Java.Lang.Object GetItem(int position)
		{
			return items[position];
		}

		public override int Count
		{
			get { return items.Count; }
		}

		/// <summary>
		/// The position itself serves as the ID, so IDs are 0 to Count - 1.
		/// </summary>
		public override long GetItemId(int position)
		{
			return position;
		}
		public Color TextColor { get; set; }

		public Color Background { get; set; }

		/// <summary>
		/// Inflates spinner_item only when no recycled view is passed in; otherwise it refills the
		/// recycled view.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = convertView;
			// re-use an existing view, if one is available
			if (view == null)
			{
				view = convertView;
				if (view == null)
				{
					view = context.LayoutInflater.Inflate(Resource.Layout.spinner_item, null);
				}
			}

			// ElementAtOrDefault gives null for a position outside the list, and the view is then
			// returned unfilled.
			var item = items.ElementAtOrDefault(position);
			if (item == null)
				return view;

			// set properties for the view
			view.FindViewById<TextView>(Resource.Id.spinnerText).Text = item;
			view.FindViewById<TextView>(Resource.Id.spinnerText).SetTypeface(itf,TypefaceStyle.Normal);
			// Background keeps its default value unless a caller sets the property.
			view.SetBackgroundColor(Background);

			return view;
		}
		/// <summary>
		/// Drops the activity reference so the adapter no longer holds the activity.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			context = null;

			base.Dispose(disposing);
		}

	}
}
