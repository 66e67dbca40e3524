/*
 * Shows the care-home login page inside the start screen's container. OnCreateView inflates the
 * carehome layout, applies the Arial font from the assets to its fields and button, and disables
 * login with a warning when no network is connected. A login tap checks connectivity again,
 * validates the ID and postcode, stores them in the shared dataStore and calls getRHIVRN on the
 * service object that lws.loadws returns. The reply is a tilde-separated string, and its first
 * field decides the outcome: an invalid-login alert, a move on to verification or activation after
 * a date is parsed, or an error screen that receives the full reply.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using getcheckdigit;
using System.Net.Mail;
using System.Net.NetworkInformation;
using android_activate.androidActivate;

namespace android_activate
{
    class CareHomeFragment : Fragment
    {
        Typeface tf;
        /// <summary>
        /// The inflated layout is kept here so that login_Click can find the fields. The button
        /// only exists once this view has been created, so the handler cannot run before the field
        /// is set.
        /// </summary>
        View view;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflating with attachToRoot set to false leaves it to the fragment manager to add
            // the returned view to the container.
            base.OnCreateView(inflater, container, savedInstanceState);
            // Use this to return your custom view for this Fragment
            view =  inflater.Inflate(Resource.Layout.carehome, container, false);
            // A fragment has no assets of its own, so the font is loaded through the host
            // activity, which is already attached by the time OnCreateView runs.
            tf = Android.Graphics.Typeface.CreateFromAsset(Activity.Assets, "Fonts/arial.ttf");
            TextView txtOhChId = view.FindViewById<TextView>(Resource.Id.ohchid);
            txtOhChId.SetTypeface(tf, TypefaceStyle.Normal);
            TextView txtPostcode = view.FindViewById<TextView>(Resource.Id.postcode);
            txtPostcode.SetTypeface(tf, TypefaceStyle.Normal);
            TextView txtLabel1 = view.FindViewById<TextView>(Resource.Id.label1);
            txtLabel1.SetTypeface(tf, TypefaceStyle.Normal);
            TextView txtLabel2 = view.FindViewById<TextView>(Resource.Id.label2);
            txtLabel2.SetTypeface(tf, TypefaceStyle.Normal);
            TextView txtLabel3 = view.FindViewById<TextView>(Resource.Id.label3);
            txtLabel3.SetTypeface(tf, TypefaceStyle.Normal);
            Button btnLogin = view.FindViewById<Button>(Resource.Id.login);
            btnLogin.SetTypeface(tf, TypefaceStyle.Normal);
            btnLogin.Click += login_Click;
            // The device counts as online only when there is an active network that reports itself
            // connected. A null ActiveNetworkInfo means there is no network at all.
            ConnectivityManager connectivityManager
               = (ConnectivityManager)Activity.GetSystemService(Android.Content.Context.ConnectivityService);
            bool isOnline = false;
            NetworkInfo networkInfo = connectivityManager.ActiveNetworkInfo;
            if (networkInfo != null && networkInfo.IsConnected)
            {
                isOnline = true;
            }

            if (!isOnline)
            {
                 
                messagebox("You appear to have lost internet connectivity, please check and try again.");
                // The button stays disabled for the life of this fragment instance. Tapping the
                // page's selector button again builds a new instance, which checks connectivity
                // again.
                btnLogin.Enabled = false;
            }
            return view;
        }
        /// <summary>
        /// Connectivity is checked again here because the network can drop after the page is shown.
        /// When it is down, the button is disabled and the handler returns before any field is
        /// read.
        /// </summary>
        void login_Click(object sender, EventArgs e)
        {
            ConnectivityManager connectivityManager
               = (ConnectivityManager)Activity.GetSystemService(Android.Content.Context.ConnectivityService);
            bool isOnline = false;
            NetworkInfo networkInfo = connectivityManager.ActiveNetworkInfo;
            if (networkInfo != null && networkInfo.IsConnected)
            {
                isOnline = true;
            }

            if (!isOnline)
            {
                Button loginx = view.FindViewById<Button>(Resource.Id.login);
                loginx.SetTypeface(tf, TypefaceStyle.Normal);
                messagebox("You appear to have lost internet connectivity, please check and try again.");
                loginx.Enabled = false;
                return;
            }
            TextView ohchid = view.FindViewById<TextView>(Resource.Id.ohchid);
            ohchid.SetTypeface(tf, TypefaceStyle.Normal);
            TextView pcode = view.FindViewById<TextView>(Resource.Id.postcode);
            pcode.SetTypeface(tf, TypefaceStyle.Normal);
            // The checks run in order (empty ID, then ID length after trimming, then empty
            // postcode), and the first one that fails shows its alert and stops. For example, "
            // AB1234 " trims to 6 characters and gets the 7-character alert.
            if (ohchid.Text.Trim() == "")
            {
                messagebox("Care Home ID error");
                return;
            }
            if (ohchid.Text.Trim().Length != 7)
            {
                messagebox("Care Home ID needs 7 characters!");
                return;
            }
            if (pcode.Text.Trim() == "")
            {
                messagebox("Postcode Error");
                return;
            }

            // The trimmed values go into the static dataStore before the service call, so they are
            // stored even when the call or the login fails.
            dataStore.part1 = ohchid.Text.Trim();
            dataStore.part2 = pcode.Text.Trim();
            androidActivateN wserv = lws.loadws();
            hartDataMobile hdm;

            String[] logonStatus;

            try
            {
                // The try block covers the service call and the split, so an exception from the
                // call, or a null result or reply string, ends in the alert with the exception
                // message appended.
                hdm = wserv.getRHIVRN(ohchid.Text.Trim(), pcode.Text.Trim(), dataStore.credentials);
                // A reply such as "RHPRESENT~<date>" splits into the status at index 0 and the
                // date text at index 1.
                logonStatus = hdm.stringy.Split('~');
            }
            catch (Exception e6)
            {
                messagebox("An error has been enountered contacting Cyvonix Servers, please try again" + e6.Message);
                return;
            }
            Intent errorscreen = new Intent(Activity, typeof(error_screen));

            //general error notification
            dataStore.ohch = "CH";
            // The first field is trimmed and upper-cased, so the case of the status word and any
            // spaces around it do not matter. An empty reply splits into a single empty field and
            // falls through to the default branch. dataStore.ohch is already set to "CH" for every
            // branch.
            switch (logonStatus[0].Trim().ToUpper())
            {
                case "INVALIDLOGIN":
                    //invalid login
                    messagebox("Invalid Login!");
                    break;
                case "RHPRESENT":
                    // This parses with the thread culture, which Activity1 set to en-GB. A missing
                    // second field or an unparsable date shows the error and keeps the user here.
                    try
                    {
                        dataStore.nextdel = Convert.ToDateTime(logonStatus[1].Trim());
                    }
                    catch (Exception e7)
                    {
                        messagebox("An error has been enountered contacting Cyvonix Servers, please try again" + e7.Message);
                        return;
                    }
                    // The ID is stored only after the date has parsed successfully, and
                    // devStorage.validated then decides whether the user goes to smsEmail or
                    // straight to care_home_activate.
                    dataStore.trustresid = ohchid.Text.Trim();
                    if (dataStore.devStorage.validated == false)
                    {
                        Intent sms_email = new Intent(Activity, typeof(smsEmail));
                        StartActivity(sms_email);
                    }
                    else
                    {
                        Intent activation = new Intent(Activity, typeof(care_home_activate));
                        StartActivity(activation);
                    }
                    break;
                // Any other status sends the user to the error screen. Joining the fields with '~'
                // rebuilds exactly the string that was split, so "DBERR~detail" arrives unchanged
                // under the ERROR key.
                default:
                    //db error
                    errorscreen.PutExtra("ERROR", string.Join("~", logonStatus));
                    StartActivity(errorscreen);
                    break;
            }
        }
        public bool messagebox(string message)
        {
            bool tst = false;
            // A fragment is not a Context, so the host activity is used to build the dialog.
            AlertDialog.Builder alert = new AlertDialog.Builder(Activity);
            alert.SetTitle(Android.Resource.String.DialogAlertTitle);
            alert.SetIcon(Android.Resource.Drawable.IcDialogAlert);
            alert.SetMessage(message);
            alert.SetPositiveButton("OK", (sender, e) => { tst = true; });
            alert.Show();
            return tst;
        }
    }
}
