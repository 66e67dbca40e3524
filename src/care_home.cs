/*
 * Runs as its own portrait activity without a title and performs the same care-home login flow as
 * the fragment, using itself as the context for views, services and intents. OnCreate sets the
 * carehome layout, applies the Arial font from the assets and disables login with a warning when
 * no network is connected. A login tap checks connectivity again, validates the ID and postcode,
 * writes them to dataStore, calls getRHIVRN and acts on the first tilde-separated field of the
 * reply.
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
    [Activity(Label = "My Activity" , ScreenOrientation=ScreenOrientation.Portrait )]            
    public class care_home : Activity
    {
        Typeface tf;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // NoTitle must be requested before SetContentView, because Android rejects window
            // feature requests once content has been added.
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.carehome);
            tf = Android.Graphics.Typeface.CreateFromAsset(Assets, "Fonts/arial.ttf");
            TextView txtOhChId = FindViewById<TextView>(Resource.Id.ohchid);
            txtOhChId.SetTypeface(tf, TypefaceStyle.Normal);
            TextView txtPostcode = FindViewById<TextView>(Resource.Id.postcode);
            txtPostcode.SetTypeface(tf, TypefaceStyle.Normal);
            TextView txtLabel1 = FindViewById<TextView>(Resource.Id.label1);
            txtLabel1.SetTypeface(tf, TypefaceStyle.Normal);
            TextView txtLabel2 = FindViewById<TextView>(Resource.Id.label2);
            txtLabel2.SetTypeface(tf, TypefaceStyle.Normal);
            TextView txtLabel3 = FindViewById<TextView>(Resource.Id.label3);
            txtLabel3.SetTypeface(tf, TypefaceStyle.Normal);
            Button btnLogin = FindViewById<Button>(Resource.Id.login);
            btnLogin.SetTypeface(tf, TypefaceStyle.Normal);
            btnLogin.Click += login_Click;
            ConnectivityManager connectivityManager
               = (ConnectivityManager)GetSystemService(ConnectivityService);
            bool isOnline = false;
            NetworkInfo networkInfo = connectivityManager.ActiveNetworkInfo;
            if (networkInfo != null && networkInfo.IsConnected)
            {
                isOnline = true;
            }

            if (!isOnline)
            {
                 
                messagebox("You appear to have lost internet connectivity, please check and try again.");
                btnLogin.Enabled = false;
            }
        }
        /// <summary>
        /// Each tap checks the network again before touching the fields. When the device is
        /// offline, the button is looked up again, disabled and the handler returns.
        /// </summary>
        void login_Click(object sender, EventArgs e)
        {
            ConnectivityManager connectivityManager
               = (ConnectivityManager)GetSystemService(ConnectivityService);
            bool isOnline = false;
            NetworkInfo networkInfo = connectivityManager.ActiveNetworkInfo;
            if (networkInfo != null && networkInfo.IsConnected)
            {
                isOnline = true;
            }

            if (!isOnline)
            {
                Button loginx = FindViewById<Button>(Resource.Id.login);
                loginx.SetTypeface(tf, TypefaceStyle.Normal);
                messagebox("You appear to have lost internet connectivity, please check and try again.");
                loginx.Enabled = false;
                return;
            }
            TextView ohchid = FindViewById<TextView>(Resource.Id.ohchid);
            ohchid.SetTypeface(tf, TypefaceStyle.Normal);
            TextView pcode = FindViewById<TextView>(Resource.Id.postcode);
            pcode.SetTypeface(tf, TypefaceStyle.Normal);
            // The first failed check shows its alert and ends the tap. An ID must be exactly 7
            // characters after trimming, so "ABC12345" (8 characters) is rejected even though it
            // is not empty.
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

            // The trimmed ID and postcode are written to the static dataStore ahead of the network
            // call, so later screens read them from there rather than from this activity.
            dataStore.part1 = ohchid.Text.Trim();
            dataStore.part2 = pcode.Text.Trim();
            androidActivateN wserv = lws.loadws();
            hartDataMobile hdm;

            String[] logonStatus;

            try
            {
                // Any exception from the call or the split, including a null reply, is caught
                // here, and the alert shows its message.
                hdm = wserv.getRHIVRN(ohchid.Text.Trim(), pcode.Text.Trim(), dataStore.credentials);
                logonStatus = hdm.stringy.Split('~');
            }
            catch (Exception e6)
            {
                messagebox("An error has been enountered contacting Cyvonix Servers, please try again" + e6.Message);
                return;
            }
            Intent errorscreen = new Intent(this, typeof(error_screen));

            //general error notification
            dataStore.ohch = "CH";
            // The status word at index 0 is compared trimmed and upper-cased. dataStore.ohch was
            // set to "CH" before the switch, so every branch sees it.
            switch (logonStatus[0].Trim().ToUpper())
            {
                case "INVALIDLOGIN":
                    //invalid login
                    messagebox("Invalid Login!");
                    break;
                case "RHPRESENT":
                    // The date is parsed in the thread's current culture. A missing or malformed
                    // date shows the error and keeps the user here.
                    try
                    {
                        dataStore.nextdel = Convert.ToDateTime(logonStatus[1].Trim());
                    }
                    catch (Exception e7)
                    {
                        messagebox("An error has been enountered contacting Cyvonix Servers, please try again" + e7.Message);
                        return;
                    }
                    // The ID is saved as trustresid only after a good date, and the validated flag
                    // on devStorage chooses between the verification screen and the activation
                    // screen.
                    dataStore.trustresid = ohchid.Text.Trim();
                    if (dataStore.devStorage.validated == false)
                    {
                        Intent sms_email = new Intent(this, typeof(smsEmail));
                        StartActivity(sms_email);
                    }
                    else
                    {
                        Intent activation = new Intent(this, typeof(care_home_activate));
                        StartActivity(activation);
                    }
                    break;
                // An unknown status, including an empty reply, rejoins the fields with '~' so the
                // error screen gets the original reply text under the ERROR key.
                default:
                    //db error
                    errorscreen.PutExtra("ERROR", string.Join("~", logonStatus));
                    StartActivity(errorscreen);
                    break;
            }
        }
        /// <summary>
        /// The alert is built with this activity as its context and has one OK button that sets the
        /// captured flag.
        /// </summary>
        public bool messagebox(string message)
        {
            bool tst = false;
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            alert.SetTitle(Android.Resource.String.DialogAlertTitle);
            alert.SetIcon(Android.Resource.Drawable.IcDialogAlert);
            alert.SetMessage(message);
            alert.SetPositiveButton("OK", (sender, e) => { tst = true; });
            alert.Show();
            return tst;
        }
    }
}
