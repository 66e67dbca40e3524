/*
 * Asks the web service to send a validation code to the mobile number or e-mail address the user
 * types. It keeps the returned code and that address in dataStore.devStorage, saves them with
 * serializer, and opens enterCode with the channel in the SELECTED extra. Both buttons lead to
 * sendCode, which shows a dialog and stops when there is no active network or the trimmed field is
 * empty.
 */
using System;

using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;

namespace android_activate
{
    /// <summary>
    /// Device validation, first step: the service sends a code by text message to the mobile
    /// number, or by e-mail to the address, that the user enters; enterCode then asks for it.
    /// </summary>
    [Activity(Label = "Cyvonix Activate", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class smsEmail : Activity
    {
        private Typeface tf;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.smsEmail);
            tf = Typeface.CreateFromAsset(Assets, "Fonts/arial.ttf");
            EditText txtPhone = FindViewById<EditText>(Resource.Id.txtPhone);
            txtPhone.SetTypeface(tf, TypefaceStyle.Normal);
            EditText txtEmail = FindViewById<EditText>(Resource.Id.txtEmail);
            txtEmail.SetTypeface(tf, TypefaceStyle.Normal);
            Button btnSms = FindViewById<Button>(Resource.Id.btnSendSms);
            btnSms.SetTypeface(tf, TypefaceStyle.Normal);
            // "S" and "E" name the channel for sendCode and the web service. Each field's text is
            // trimmed first, so a field holding only spaces reaches sendCode as "" and gets the
            // empty-field message.
            btnSms.Click += delegate { sendCode("S", txtPhone.Text.Trim()); };
            Button btnEmail = FindViewById<Button>(Resource.Id.btnSendEmail);
            btnEmail.SetTypeface(tf, TypefaceStyle.Normal);
            btnEmail.Click += delegate { sendCode("E", txtEmail.Text.Trim()); };
        }
        private void sendCode(string via, string address)
        {
            ConnectivityManager mgr = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
            NetworkInfo netInfo = mgr.ActiveNetworkInfo;
            if (netInfo == null || !netInfo.IsConnected)
            {
                messagebox("You appear to have lost internet connectivity, please check and try again.");
                return;
            }
            if (address == "")
            {
                messagebox((via == "E") ? "You need to enter your email address!" : "You need to enter your mobile number!");
                return;
            }
            // The service sends the code and returns it, so enterCode can check what is typed.
            androidActivate.androidActivateN lws = android_activate.lws.loadws();
            // The address is stored only after this call returns. If sendValidationCode throws,
            // neither devStorage nor storage.txt changes and enterCode is not opened.
            dataStore.devStorage.code = lws.sendValidationCode(via, address, dataStore.credentials).stringy.Trim();
            if (via == "E")
            {
                dataStore.devStorage.email = address;
            }
            else
            {
                dataStore.devStorage.phone = address;
            }
            // saveStorage appends one line of XML holding the whole devStorage, code and address
            // included. loadStorage reads back only the last line, so this save is what the next
            // load sees.
            new serializer().saveStorage();
            Intent screen = new Intent(this, typeof(enterCode));
            // enterCode gets "S" or "E" here, the same value passed to the service.
            screen.PutExtra("SELECTED", via);
            StartActivity(screen);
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
}
