using System;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;

namespace android_activate
{
    /// <summary>
    /// The last screen of an activation: thanks the user and shows the picked delivery date,
    /// passed as the extra "NEXTDEL".
    /// </summary>
    [Activity(Label = "Cyvonix Activate", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class thankyou_screen : Activity
    {
        private Typeface tf;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.thankyou_screen);
            tf = Typeface.CreateFromAsset(Assets, "Fonts/arial.ttf");
            TextView tvNextdel = FindViewById<TextView>(Resource.Id.tvNextdel);
            tvNextdel.SetTypeface(tf, TypefaceStyle.Normal);
            tvNextdel.Text = Intent.GetStringExtra("NEXTDEL");
        }
    }
}
