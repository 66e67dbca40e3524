/*
 * Runs the Android screens for activating deliveries. front_screen is the launcher: it loads or
 * creates the device storage, checks connectivity and the server version, scans a QR code with
 * ZXing and calls a web service with the code's fields. Depending on the reply it opens
 * own_home_activate, care_home_activate or error_screen, and hands each one data through intent
 * extras and the static dataStore. care_home_activate reads dataStore.trustresid, lists the rows
 * from the service with tickboxes, and sends the ticked table back with a chosen delivery date and
 * a name. enterCode checks a typed code against the stored one and marks the device as validated.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;   
using Java.Util;
using Java.Text;
using Android.Graphics;
using Android.Net;
namespace android_activate
{
    /// <summary>
    /// Shows one row per client from the service in a tickable list, with a spinner of delivery
    /// dates and a name box; the button sends the ticked rows with the chosen date and name.
    /// </summary>
    [Activity(Label = "Cyvonix Activate", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait )]
    public class care_home_activate : Activity
    {
        /// <summary>
        /// The service's table plus an added boolean "tf" column; the list adapter writes ticks
        /// into this same table, and btn_Click counts and sends it.
        /// </summary>
        private DataTable rettab;
        /// <summary>
        /// Starts as the earliest dateofdel in the table and is replaced by each spinner pick;
        /// btn_Click sends it as "dd MMM yyyy".
        /// </summary>
        private DateTime nextdel;
        /// <summary>
        /// The full spinner entry (weekday, " - ", date), passed to the thank-you screen as
        /// NEXTDEL.
        /// </summary>
        private string pickedDate;
        private Activity context;
        private List<TableItem> items;
        private Typeface tf;
        /// <summary>
        /// tx2 is the name box that btn_Click requires to be non-empty; tx3 only gets the typeface
        /// here.
        /// </summary>
        private TextView tx2;
        private TextView tx3;
        /// <summary>
        /// Holds one row's number, delivery date, active flag, client id and name.
        /// </summary>
        public struct ivrcut
        {
            public ivrcut(string _number, DateTime _dateofdel, bool _delactiv, int _clientid, string _name)
            {
                number = _number;
                dateofdel = _dateofdel;
                delactiv = _delactiv;
                clientid = _clientid;
                name = _name;
            }
            public string number;
            public DateTime dateofdel;
            public bool delactiv;
            public int clientid;
            public string name;
        }
        /// <summary>
        /// Steps run in order: connectivity check, two service calls, building the rows, fetching
        /// the dates, then wiring up the views and handlers.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.trust);
            // The same typeface is applied to every text view and passed to both adapters.
            tf = Typeface.CreateFromAsset(Assets, "Fonts/arial.ttf");
            // A null active network counts as offline, as does one that is not connected.
            ConnectivityManager mgr = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
            bool isOnline = false;
            NetworkInfo netInfo = mgr.ActiveNetworkInfo;
            if (netInfo != null)
            {
                if (netInfo.IsConnected)
                {
                    isOnline = true;
                }
            }
            // Being offline shows a message, disables the button and stops here, before the web
            // service calls below.
            if (!isOnline)
            {
                messagebox("You appear to have lost internet connectivity, please check and try again.");
                Button btnlo = FindViewById<Button>(Resource.Id.btnActivate);
                btnlo.SetTypeface(tf, TypefaceStyle.Normal);
                btnlo.Enabled = false;
                return;
            }
            androidActivate.androidActivateN lws;
            lws = android_activate.lws.loadws();
            // Both service calls use the trimmed dataStore.trustresid, which front_screen sets
            // before starting this screen, together with dataStore.credentials.
            rettab = lws.getRHIVRcut_AndroidN(dataStore.trustresid.Trim(), dataStore.credentials).dataTable;
            TextView txh = FindViewById<TextView>(Resource.Id.tvHome);
            txh.SetTypeface(tf, TypefaceStyle.Normal);
            txh.Text = lws.getRHnameN(dataStore.trustresid.Trim(), dataStore.credentials).stringy;
            TextView txh2 = FindViewById<TextView>(Resource.Id.tvMess1);
            txh2.SetTypeface(tf, TypefaceStyle.Normal);
            // The "tf" column is added before the loop so that every row gets a tick state before
            // the adapter and btn_Click read it.
            rettab.Columns.Add("tf", typeof(System.Boolean));
            List<ivrcut> ivrlist;
            ivrlist = new List<ivrcut>();
            List<TableItem> items = new List<TableItem>();
            int count = 0;
            // A single pass builds the tick state and a list item per row, so items[i] matches
            // rettab.Rows[i]; the adapter relies on this when it uses a position as an index into
            // both.
            foreach (DataRow dr in rettab.Rows)
            {
                // A null delactiv counts as unticked; otherwise the tick follows its boolean
                // value.
                if (dr["delactiv"] != DBNull.Value)
                {
                    if (Convert.ToBoolean(dr["delactiv"]) == true)
                    {
                        dr["tf"] = true;
                    }
                    else
                    {
                        dr["tf"] = false;
                    }
                }
                else
                {
                    dr["tf"] = false;
                }
                // The name is trimmed and uppercased in ivrcut, but the list shows it unchanged.
                ivrlist.Add(new ivrcut(dr["number"].ToString(), Convert.ToDateTime(dr["dateofdel"]), Convert.ToBoolean(dr["tf"]), Convert.ToInt32(dr["clientid"]), dr["name"].ToString().Trim().ToUpper()));
                TableItem tablex;
                tablex = new TableItem();
                // For example, clientid 12 and name "Smith" give "12 - Smith".
                tablex.topText = dr["clientid"].ToString() + " - " + dr["name"].ToString();
                tablex.bottomText = Convert.ToDateTime(dr["dateofdel"]).ToShortDateString();
                tablex.ticked = Convert.ToBoolean(dr["tf"]);
                // number holds the row's index in the table.
                tablex.number = count;
                items.Add(tablex);
                count++;
            }
            //grab the available delivery dates for the nearest delivery
            nextdel = new DateTime(2099, 01, 01);
            // The starting value is far in the future, so the first row replaces it and the loop
            // keeps the smallest dateofdel. With no rows, that starting value is what goes to
            // getDates.
            foreach (DataRow dr in rettab.Rows)
            {
                if (Convert.ToDateTime(dr["dateofdel"]) < nextdel)
                {
                    nextdel = Convert.ToDateTime(dr["dateofdel"]);
                }
            }
            // Day, month and year are sent as separate unpadded strings, so day 5 is sent as "5".
            androidActivate.hartDataMobile rets = lws.getDates(nextdel.Day.ToString(), nextdel.Month.ToString(), nextdel.Year.ToString(), dataStore.trustresid.Trim(), dataStore.credentials);
            string[] stg;
            // The reply is dates joined by '~'; each element of the array is rewritten in place
            // for display.
            stg = rets.stringy.Split('~');
            count = 0;
            foreach (string stgx in stg)
            {
                // Each entry becomes the weekday name, " - ", then "dd MMM yyyy".
                // spinner_ItemSelected splits on '-' to read the date back, which works because
                // neither part contains a '-'.
                stg[count] = Convert.ToDateTime(stgx).DayOfWeek + " - " + Convert.ToDateTime(stgx).ToString("dd MMM yyyy");
                count++;
            }
            var spinnerx = FindViewById<Spinner>(Resource.Id.deldate);
            SpinnerAdapter<string> adapterx = new SpinnerAdapter<string>(stg, this, tf);
            ListView listView;
            listView = FindViewById<ListView>(Resource.Id.homelist);
            // A header is added above the rows; the adapter's GetView still receives positions
            // counted from the first data row, so position keeps matching the table index.
            View viewx = LayoutInflater.Inflate(Resource.Layout.ListTitle, null);
            listView.AddHeaderView(viewx);
            // The adapter keeps the same items list and rettab, so ticks made in the list are what
            // btn_Click later counts and sends.
            listView.Adapter = new HomeScreenAdapter(this, ref items, ref rettab, tf);
            listView.ChoiceMode = ChoiceMode.Multiple;
            spinnerx.Adapter = adapterx;
            // Each selection updates both pickedDate and nextdel.
            spinnerx.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(spinner_ItemSelected);
            Button btn = FindViewById<Button>(Resource.Id.btnActivate);
            btn.SetTypeface(tf, TypefaceStyle.Normal);
            tx2 = FindViewById<TextView>(Resource.Id.tbnametext);
            tx2.InputType = Android.Text.InputTypes.TextVariationPersonName;
            tx2.SetTypeface(tf, TypefaceStyle.Normal);
            tx3 = FindViewById<TextView>(Resource.Id.tbdatetext);
            tx3.SetTypeface(tf, TypefaceStyle.Normal);
            TextView btnChoose = FindViewById<TextView>(Resource.Id.btnchoose);
            btnChoose.SetTypeface(tf, TypefaceStyle.Normal);
            btn.Click += new EventHandler(btn_Click);

        }
        /// <summary>
        /// Takes the text after the first '-', trims it and parses it as a date; for an entry made
        /// of weekday, " - " and date, index 1 is the date part.
        /// </summary>
        void spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;

            pickedDate = spinner.GetItemAtPosition(e.Position).ToString();
            nextdel = Convert.ToDateTime(pickedDate.Trim().Split('-')[1].Trim());

        }
        /// <summary>
        /// The checks run in order: connectivity, a non-empty name, then at least one ticked row.
        /// The service is called only when all three pass.
        /// </summary>
        private void btn_Click(object sender, EventArgs e)
        {
            ConnectivityManager mgr = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
            bool isOnline = false;
            NetworkInfo netInfo = mgr.ActiveNetworkInfo;
            if (netInfo != null)
            {
                if (netInfo.IsConnected)
                {
                    isOnline = true;
                }
            }
            // Going offline disables the button and stops this click.
            if (!isOnline)
            {
                messagebox("You appear to have lost internet connectivity, please check and try again.");
                Button btnlo = FindViewById<Button>(Resource.Id.btnActivate);
                btnlo.SetTypeface(tf, TypefaceStyle.Normal);
                btnlo.Enabled = false;
                return;
            }

            if (tx2.Text.Trim() == "")
            {
                //name has not been entered.
                messagebox("You need to enter your name to activate!");
                // A red background marks the empty name box, and focus moves to it.
                tx2.SetBackgroundColor(Android.Graphics.Color.Red);
                tx2.RequestFocus();
                return;
            }
                
            

            // Counts rows whose tf is true; OnCreate sets tf on every row, so none is DBNull here.
            int subnum = 0;
            foreach (DataRow qb in rettab.Rows)
            {
                if (Convert.ToBoolean(qb["tf"]) == true)
                {
                    subnum++;
                    
                }
            }
            if (subnum == 0)
            {
                //no items are selected
                messagebox("You need to activate atleast one patient!");
                
                return;
            }
            androidActivate.androidActivateN lws;
            lws = android_activate.lws.loadws();
            // The whole table is sent, tf column included, with the date as "dd MMM yyyy" and the
            // trimmed name.
            androidActivate.hartDataMobile ret = lws.activateIVRrhN(rettab, nextdel.ToString("dd MMM yyyy"), tx2.Text.Trim(), dataStore.credentials);

            // Only a reply of "DONE", ignoring case and surrounding spaces, counts as success; any
            // other text is shown after "ERROR : ".
            if (ret.stringy.Trim().ToUpper() == "DONE")
            {
                Intent screen = new Intent(this, typeof(thankyou_screen));
                // pickedDate holds the spinner text (weekday and date), not the "dd MMM yyyy" form
                // that was sent.
                screen.PutExtra("NEXTDEL", pickedDate.ToString());
                StartActivity(screen);
            }
            else
            {
                messagebox("ERROR : " + ret.stringy.Trim());
                
            }

        }
        /// <summary>
        /// Builds a dialog with the system's unknown-name title, an info icon, the message and an
        /// OK button, then shows it without waiting for the tap.
        /// </summary>
        public bool messagebox(string message)
        {
            bool tst = false;
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            alert.SetTitle(Android.Resource.String.UnknownName);
            alert.SetIcon(Android.Resource.Drawable.IcDialogInfo);
            alert.SetMessage(message);
            alert.SetPositiveButton("OK", (sender, e) => { tst = true; });

            alert.Show();
            return tst;                

        }
        /// <summary>
        /// One list row: topText is id and name, bottomText is the short delivery date, ticked
        /// mirrors tf, and number is the row index.
        /// </summary>
        public class TableItem
        {
            public string topText { get; set; }
            public int number { get; set; }
            public string bottomText { get; set; }
            public bool ticked { get; set; }
        }
        /// <summary>
        /// Supplies strings to a spinner and draws each one in a cell inflated from SpinnerCell,
        /// using the given typeface.
        /// </summary>
        public class SpinnerAdapter<T> : BaseAdapter, ISpinnerAdapter
        {
            List<string> items;
            Activity context;
            private Typeface itf;
            /// <summary>
            /// Each item is turned into a string once, here; later changes to the array are not
            /// seen.
            /// </summary>
            public SpinnerAdapter(T[] items, Activity context, Typeface tf)
            {
                this.items = new List<string>();
                foreach (T item in items)
                {
                    this.items.Add(item.ToString());
                }
                this.context = context;
                this.itf = tf;
            }

            /// <summary>
            /// Returns the string, which is implicitly converted to a Java object;
            /// spinner_ItemSelected reads it back through ToString.
            /// </summary>
            public override Java.Lang.Object GetItem(int position)
            {
                return items[position];
            }

            public override int Count
            {
                get { return items.Count; }
            }

            public override long GetItemId(int position)
            {
                return position;
            }
            public Color TextColor { get; set; }
            /// <summary>
            /// Background is applied to every cell view that GetView fills.
            /// </summary>
            public Color Background { get; set; }
            // This is the magic! Look how we can give our row item its own layout and
            // still read from the generic string or T based dataset. 
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View view = convertView; // re-use an existing view, if one is available
                if (view == null)
                {
                    view = convertView;
                    if (view == null)
                    {
                        // otherwise create a new one
                        view = context.LayoutInflater.Inflate(Resource.Layout.SpinnerCell, null);
                    }
                }
                //view should not be null here!

                string itemText = items.ElementAtOrDefault(position);
                // Past the end of the list ElementAtOrDefault gives null, and the view is returned
                // without text.
                if (itemText == null)
                {
                    return view;
                }

                view.FindViewById<TextView>(Resource.Id.timeSelect).Text = itemText;

                view.FindViewById<TextView>(Resource.Id.timeSelect).SetTypeface(this.itf, TypefaceStyle.Normal);

                view.SetBackgroundColor(Background);
                return view;
            }
            /// <summary>
            /// Drops the reference to the activity before the base dispose runs.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                this.context = null;
                base.Dispose(disposing);
            }
        }
        /// <summary>
        /// Draws a TableItem per row and writes each tick change into both the items list and the
        /// table's "tf" column.
        /// </summary>
        public class HomeScreenAdapter : BaseAdapter<TableItem>
        {
            Activity context;
            DataTable retval;
            TableItem item;
            List<TableItem> items;
            private Typeface itf;

            /// <summary>
            /// The adapter stores the references it is given, so it works on the same list and
            /// table as the activity.
            /// </summary>
            public HomeScreenAdapter(Activity context, ref List<TableItem> items, ref DataTable retvalx, Typeface tf)
            {
                this.retval = retvalx;
                this.context = context;
                this.items = items;
                this.itf = tf;
            }
            public override long GetItemId(int position)
            {
                return position;
            }
            public override TableItem this[int position]
            {
                get { return items[position]; }
            }
            public override int Count
            {
                get { return items.Count; }
            }
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                // The item field is overwritten on every call; it only holds the row being drawn.
                item = items[position];
                View view = convertView;
                if (view == null) // no view to re-use, create new
                    view = context.LayoutInflater.Inflate(Resource.Layout.listITEM, null);

                view.FindViewById<TextView>(Resource.Id.toptext).Text = item.topText;
                view.FindViewById<TextView>(Resource.Id.toptext).SetTypeface(this.itf, TypefaceStyle.Normal);
                view.FindViewById<TextView>(Resource.Id.bottomtext).Text = item.bottomText;
                view.FindViewById<TextView>(Resource.Id.bottomtext).SetTypeface(this.itf, TypefaceStyle.Normal);
                view.FindViewById<CheckBox>(Resource.Id.Selected).Checked = item.ticked;
                // Both the checkbox and the row are tagged with position, which indexes both items
                // and retval.Rows.
                view.FindViewById<CheckBox>(Resource.Id.Selected).Tag = position;
                view.Tag = position;
                // A recycled view already has the handlers, so they are taken off before they are
                // added and each tap runs them once. The viewclicked and boxclicked flags stop a
                // row click and a box click from undoing each other.
                view.Click -= new EventHandler(view_Click);
                view.Click += new EventHandler(view_Click);
                view.FindViewById<CheckBox>(Resource.Id.Selected).Click -= new EventHandler(HomeScreenAdapter_Click);
                view.FindViewById<CheckBox>(Resource.Id.Selected).Click += new EventHandler(HomeScreenAdapter_Click);
                return view;
            }

            /// <summary>
            /// By the time Click runs, the checkbox has already toggled itself; this handler copies
            /// that new state into the row's tf and the item's ticked.
            /// </summary>
            void HomeScreenAdapter_Click(object sender, EventArgs e)
            {
                
                if (viewclicked == false)
                {
                    boxclicked = true;
                    CheckBox chk = (CheckBox)sender;
                    if (chk.Checked == false)
                    {
                        chk.Checked = false;
                        // The Tag holds the position set in GetView, and Convert.ToInt32 turns it
                        // back into an index.
                        retval.Rows[Convert.ToInt32(chk.Tag)]["tf"] = false;
                        items[Convert.ToInt32(chk.Tag)].ticked = false;
                    }
                    else
                    {
                        chk.Checked = true;
                        retval.Rows[Convert.ToInt32(chk.Tag)]["tf"] = true;
                        items[Convert.ToInt32(chk.Tag)].ticked = true;
                    }
                }
                boxclicked = false;
                
                
            }
            /// <summary>
            /// Each flag is true only while its own handler runs and is cleared at the end, so the
            /// next tap starts with both false.
            /// </summary>
            private bool viewclicked;
            private bool boxclicked;
            /// <summary>
            /// A row tap flips the checkbox in code and copies the new state into the table row and
            /// the item, the same way a box tap does.
            /// </summary>
            void view_Click(object sender, EventArgs e)
            {

                View view = (View)sender;
                if (boxclicked == false)
                {

                    viewclicked = true;
                    if (view.FindViewById<CheckBox>(Resource.Id.Selected).Checked == true)
                    {
                        view.FindViewById<CheckBox>(Resource.Id.Selected).Checked = false;
                        retval.Rows[Convert.ToInt32(view.Tag)]["tf"] = false;
                        items[Convert.ToInt32(view.Tag)].ticked = false;


                    }
                    else
                    {
                        view.FindViewById<CheckBox>(Resource.Id.Selected).Checked = true;
                        retval.Rows[Convert.ToInt32(view.Tag)]["tf"] = true;
                        items[Convert.ToInt32(view.Tag)].ticked = true;

                    }
                }
                viewclicked = false;
            }
        }

    }

    /// <summary>
    /// Shown after a code has been sent. It checks the typed code against devStorage.code, saves
    /// the validated flag, and routes on dataStore.ohch.
    /// </summary>
    [Activity(Label = "My Activity")]
    public class enterCode : Activity
    {
        private Typeface tf;
        private EditText txtCode;
        /// <summary>
        /// Used to save devStorage once the device is validated.
        /// </summary>
        private serializer sea;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.requestcode);
            tf = Typeface.CreateFromAsset(Assets, "Fonts/arial.ttf");
            sea = new serializer();
            TextView tvCodex = FindViewById<TextView>(Resource.Id.tvcodevia);
            // A SELECTED extra of "E", ignoring case and spaces, gives "Email"; any other value
            // gives "Text message".
            tvCodex.Text = string.Format("You will receive a code via {0} ", ((Intent.GetStringExtra("SELECTED").Trim().ToUpper() == "E")?"Email":"Text message") + " shortly, please enter it into the box below to validate this device.");
            Button btnOK = FindViewById<Button>(Resource.Id.btnSubmitCode);
            btnOK.Click += new EventHandler(btnOK_Click);
            txtCode = FindViewById<EditText>(Resource.Id.txtCode);

        }
        private void btnOK_Click(object sender, EventArgs e)
        {
            // front_screen stores an empty code on first run, so without this check an empty entry
            // could match it.
            if (txtCode.Text.Trim().Length == 0)
            {
                messagebox("The validation code is not correct, please try again");
                return;
            }

            // Case and surrounding spaces are ignored on both sides.
            if (txtCode.Text.Trim().ToUpper() != dataStore.devStorage.code.Trim().ToUpper())
            {
                messagebox("The validation code is not correct, please try again");
                return;
            }
            // The flag is saved before leaving this screen, so it persists across launches.
            dataStore.devStorage.validated = true;
            sea.saveStorage();
            messagebox("This device is now validated");
            // Only an ohch of exactly "OH" opens the own-home screen; any other value opens
            // care_home_activate.
            if (dataStore.ohch == "OH")
            {
                //off to the OH first screen
                Intent screen = new Intent(this, typeof(own_home_activate));
            
                this.StartActivity(screen);
            }
            else
            {
                //off to the RH the first screen.
                Intent screen2 = new Intent(this, typeof(care_home_activate));

                this.StartActivity(screen2);
            }

        }
        public bool messagebox(string message)
        {
            bool tst = false;
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            alert.SetTitle(Android.Resource.String.UnknownName);
            alert.SetIcon(Android.Resource.Drawable.IcDialogInfo);
            alert.SetMessage(message);
            alert.SetPositiveButton("OK", (sender, e) => { tst = true; });

            alert.Show();
            return tst;   

        }

    }

    /// <summary>
    /// Reads an ERROR extra of the form "CODE~detail" and sets the screen's text for the known
    /// codes.
    /// </summary>
    [Activity(Label = "My Activity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class error_screen : Activity
    {
        private Typeface tf;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.ErrorScreen);
            tf = Typeface.CreateFromAsset(Assets, "Fonts/arial.ttf");
            //take in the error message and format it.
            string msg = Intent.GetStringExtra("ERROR") ?? "ERR~NO DETAILS";
            // A missing extra becomes "ERR~NO DETAILS", which matches no case, so the layout's own
            // text stays.
            string[] msgx = msg.Split('~');
            TextView txt1 = FindViewById<TextView>(Resource.Id.tvMessagetitle);
            txt1.SetTypeface(tf, TypefaceStyle.Normal);
            // The code is trimmed and uppercased before matching; unknown codes leave the layout
            // as it is.
            switch (msgx[0].ToUpper().Trim())
            {
                case "BADQR":
                    //bad QR code
                    txt1.Text = "The QR code does not appear to be a valid Cyvonix QR code!";
                    break;
                case "ALLREADYACTIVE":
                    //already activated
                    TextView txt2 = FindViewById<TextView>(Resource.Id.textView3);
                    txt2.Visibility = ViewStates.Invisible;
                    // ALLREADYACTIVE and ONCALLBACK need msgx[1] to parse as a date, which is then
                    // shown as a short date.
                    txt1.Text = "Your account is already activated for the " + Convert.ToDateTime(msgx[1].Trim()).ToShortDateString();
                    break;
                case "ONCALLBACK":
                    //on callback list
                    TextView txt3 = FindViewById<TextView>(Resource.Id.textView3);
                    txt3.Text = "Problem!";
                    txt1.Text = "The earliest you can activate your account is " + Convert.ToDateTime(msgx[1].Trim()).ToShortDateString();
                    break;
                case "ACCOUNTSTOPPED":
                    //account stopped
                    txt1.Text = "Your account is stopped! reason - " + msgx[1].Trim();
                    break;
                default:
                    break;
            }
        }
}
    //front screen.
    [Activity(Label = "Cyvonix Activate", MainLauncher = true, Icon = "@drawable/icon", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class front_screen : Activity
    {
        private Button buttonScanCustomView;
        /// <summary>
        /// The scanner is created only when the device is online.
        /// </summary>
        private ZXing.Mobile.MobileBarcodeScanner scanner;
        /// <summary>
        /// The service reply split on '~', with the status in element 0.
        /// </summary>
        private string[] logonStatus;
        private androidActivate.hartDataMobile logstat;
        /// <summary>
        /// The error intent is rebuilt on each scan.
        /// </summary>
        Intent errorScreen;
        private Typeface tf;
        /// <summary>
        /// The order of work is: storage, layout, wiring that depends on connectivity, then a
        /// version check that can replace the button's handler.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            tf = Typeface.CreateFromAsset(Assets, "Fonts/arial.ttf");

            SetContentView(Resource.Layout.androidlogon);
            ConnectivityManager mgr = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
            bool isOnline = false;
            NetworkInfo netInfo = mgr.ActiveNetworkInfo;
            if (netInfo != null)
            {
                if (netInfo.IsConnected)
                {
                    isOnline = true;
                }
            }
            // When readData returns "NO", a fresh storage is built and saved at once, so the next
            // launch loads it instead.
            serializer sea = new serializer();
            //update the storage
            if (dataStore.readData("storage.txt").Trim() == "NO")
            {
                dataStore.devStorage = new storage();
                dataStore.devStorage.validated = false;
                // catalogRequest starts at a date long past.
                dataStore.devStorage.catalogRequest = new DateTime(1900, 01, 01);
                dataStore.devStorage.code = "";
                dataStore.devStorage.email = "";
                dataStore.devStorage.phone = "";
                sea.saveStorage();
            }
            else
            {
                sea.loadStorage();
            }
            TextView tvLogon = FindViewById<TextView>(Resource.Id.tvlogon);
            tvLogon.SetTypeface(tf, TypefaceStyle.Normal);
            LinearLayout btn = FindViewById<LinearLayout>(Resource.Id.btnactivate);
            TextView loClicked = FindViewById<TextView>(Resource.Id.loclicked);
            TextView clickText = FindViewById<TextView>(Resource.Id.clicktext);
            clickText.SetTypeface(tf, TypefaceStyle.Bold);
            TextView privpol1 = FindViewById<TextView>(Resource.Id.privpol1);
            privpol1.Click += new EventHandler(PrivacyPolicy_Click);
            // The privacy link is hidden while offline.
            if (!isOnline)
            {
                privpol1.Visibility = ViewStates.Invisible;
            }
            if (isOnline)
            {
                btn.Click += new EventHandler(lo_Click);
                tvLogon.Visibility = ViewStates.Invisible;
                scanner = new ZXing.Mobile.MobileBarcodeScanner();
                buttonScanCustomView = FindViewById<Button>(Resource.Id.buttonScanCustomView);
                // Any exception raised by the scan or by HandleScanResult, including from service
                // calls or date parsing, is caught here and shown with its message.
                buttonScanCustomView.Click += async delegate {
                    try
                    {
                        HandleScanResult(await scanner.Scan());
                    }
                    catch (Exception e6)
                    {
                        messagebox("An error has been enountered contacting Cyvonix Servers, please try again" + e6.Message);
                    }
                };
            }
            else
            {
                loClicked.Visibility = ViewStates.Visible;
                // While offline, the main button only shows a message, and the scan button gets no
                // handler.
                btn.Click += new EventHandler(lo_Click2);
            }
            loClicked.SetTypeface(tf, TypefaceStyle.Normal);

            
            // The service object is loaded even when offline, but && skips the version call in
            // that case.
            androidActivate.androidActivateN lws;
            lws = android_activate.lws.loadws();
            // Any difference from the server's version string, ignoring case and spaces, puts the
            // screen into update-required mode. The check is made only when the device is online.
            if (isOnline && lws.returnCurrentVersion().Trim().ToUpper() != dataStore.currentVersion.Trim().ToUpper())
            {
                // Taking off a newly created delegate removes lo_Click, because delegates that
                // point to the same method on the same instance compare equal.
                btn.Click -= new EventHandler(lo_Click);
                loClicked.Visibility = ViewStates.Invisible;
                tvLogon.Visibility = ViewStates.Visible;
                tvLogon.Text = "A new version of this app is available, please download the update from Google Play.";
                // In update-required mode, the main button only shows the update message.
                btn.Click += new EventHandler(lo_Click3);
            }

        }
        /// <summary>
        /// Gets the URL from the service, trims it, and opens it with ACTION_VIEW in whatever app
        /// handles it.
        /// </summary>
        private void PrivacyPolicy_Click(object sender, EventArgs e)
        {
            androidActivate.androidActivateN lws;
            lws = android_activate.lws.loadws();
            string urlx=lws.getPrivacyPolicyURL();

            Android.Net.Uri uri = Android.Net.Uri.Parse(urlx.Trim());
            Intent intent = new Intent(Intent.ActionView, uri);
            this.StartActivity(intent);
        }

        /// <summary>
        /// Shows a toast, checks the scanned text's shape, then calls the service that matches the
        /// type field and opens the next screen.
        /// </summary>
        private void HandleScanResult(ZXing.Result result)
        {
            string msg = "Processing...";
            errorScreen = new Intent(this, typeof(error_screen));

            // The toast is posted through RunOnUiThread.
            this.RunOnUiThread(() => Toast.MakeText(this, msg, ToastLength.Short).Show());

            if (result != null && !string.IsNullOrEmpty(result.Text))
            {
                // The text must split on '!' into exactly four fields: "HART", "OH" or "RH", an
                // id, and a second value for the service. For example, "hart!rh!ab12!xyz" passes,
                // because the first two fields are compared in upper case.
                string[] details = result.Text.Trim().Split('!');
                if(details.Length != 4)
                {
                    //bad QR code
                    errorScreen.PutExtra("ERROR", "BADQR~Not a valid Cyvonix QR Code!");
                    StartActivity(errorScreen);
                    return;

                }
                if (details[0].Trim().ToUpper() != "HART")
                {
                    //bad QR code
                    errorScreen.PutExtra("ERROR", "BADQR~Not a valid Cyvonix QR Code!");
                    StartActivity(errorScreen);
                    return;

                }
                // The scan is rejected only when the field is neither OH nor RH; & evaluates both
                // comparisons.
                if ((details[1].Trim().ToUpper() != "OH") & (details[1].Trim().ToUpper() != "RH"))
                {
                    //bad QR code
                    errorScreen.PutExtra("ERROR", "BADQR~Not a valid Cyvonix QR Code!");
                    StartActivity(errorScreen);
                    return;

                }
                androidActivate.androidActivateN lws;
                lws = android_activate.lws.loadws();
                switch (details[1].ToUpper().Trim())
                {
                    case "OH":
                        // Fields 2 and 3 are sent trimmed but with their case unchanged.
                        logstat = lws.getIVRN(details[2].Trim(), details[3].Trim(), dataStore.credentials);
                        logonStatus = logstat.stringy.Split('~');
                        // The service replies with "STATUS~detail". A "NOTACTIVATED" reply with no "~"
                        // throws, and the scan button shows the error; any other status with no "~" is
                        // passed on with an empty detail.
                        switch (logonStatus[0].Trim().ToUpper())
                        {
                            case "NOTACTIVATED":
                                //move onto next activity to activate product
                                Intent intent = new Intent(this, typeof(own_home_activate));
                                // NEXTDEL carries the raw detail. It is also parsed into
                                // dataStore.nextdel, and the client id is stored for the next
                                // screen.
                                intent.PutExtra("NEXTDEL", logonStatus[1]);
                                intent.PutExtra("CLIENTID", details[2].Trim());
                                dataStore.nextdel = Convert.ToDateTime(logonStatus[1].Trim());
                                dataStore.clientid = details[2].Trim();
                                StartActivity(intent);
                                break;
                            default:
                                // Rebuilds "STATUS~detail" so error_screen can split it again.
                                errorScreen.PutExtra("ERROR", logonStatus[0].Trim() + "~" + (logonStatus.Length > 1 ? logonStatus[1].Trim() : ""));
                                StartActivity(errorScreen);
                                break;
                        }
                        break;
                    case "RH":
                        //get the actual clientiuds logging in to.
                        logstat = lws.getRHIVRN(details[2].Trim().ToUpper(), details[3].Trim(), dataStore.credentials);

                        logonStatus = logstat.stringy.Split('~');

                        // A fresh error intent replaces the one created at the top of this method.
                        errorScreen = new Intent(this, typeof(error_screen));
                        switch (logonStatus[0].Trim().ToUpper())
                        {
                            // An invalid login keeps the user on this screen with a message.
                            case "INVALIDLOGIN":
                                messagebox("Invalid Login!");
                                break;
                            case "RHPRESENT":
                                Intent intent2 = new Intent(this, typeof(care_home_activate));
                                intent2.PutExtra("TRUSTRESID", details[2].Trim());
                                // care_home_activate reads dataStore.trustresid, so it is set
                                // before StartActivity.
                                dataStore.trustresid = details[2].Trim();

                                StartActivity(intent2);
                                break;
                            default:
                                // string.Join restores the whole reply with '~', keeping any extra
                                // fields.
                                errorScreen.PutExtra("ERROR", string.Join("~", logonStatus));
                                StartActivity(errorScreen);
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                msg = "Scanning Canceled!";
            }
        }
        /// <summary>
        /// Opens the marketing screen. lo_Click2 and lo_Click3 below only show messages, for
        /// offline and update-required mode.
        /// </summary>
        private void lo_Click(object sender, EventArgs e)
        {
            Intent screen = new Intent(this, typeof(marketing));
            this.StartActivity(screen);
        }
        private void lo_Click2(object sender, EventArgs e)
        {
            messagebox("An internet connection is required to continue!");


        }
        private void lo_Click3(object sender, EventArgs e)
        {
            messagebox("You need to update the app from Google play to continue!");


        }
        /// <summary>
        /// Same dialog helper as in the other screens: a message with an OK button, shown without
        /// waiting.
        /// </summary>
        public bool messagebox(string message)
        {
            bool tst = false;
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            alert.SetTitle(Android.Resource.String.UnknownName);
            alert.SetIcon(Android.Resource.Drawable.IcDialogInfo);
            alert.SetMessage(message);
            alert.SetPositiveButton("OK", (sender, e) => { tst = true; });

            alert.Show();
            return tst;
        }

    }
}
