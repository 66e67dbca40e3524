/*
 * Runs the app's start screen, where a toolbar sits above a container that shows either the
 * own-home page or the care-home page, and two image buttons pick which one. OnCreate puts the
 * own-home page in the container and wires each button to highlight its own image, dim the other
 * and put a new instance of its page in the container. It also sets the UI thread's culture to
 * en-GB, and the care-home login code later parses a date from the server under that culture. A
 * menu handler picks a page by the item's title text, and a tab-change handler recolours two text
 * views.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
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
    [Activity(Label = "android_activate" , ScreenOrientation = ScreenOrientation.Portrait )]            
    public class Activity1 : Activity
    {
        Typeface tf;
        TextView txtTabInfo, txtTabInfo2;
        int fragment_shown = 0;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);                        
            tf = Android.Graphics.Typeface.CreateFromAsset(Assets, "Fonts/arial.ttf");
            // Android requires window features to be requested before any content is set, so this
            // line has to stay above SetContentView.
            RequestWindowFeature(WindowFeatures.ActionBarOverlay);
            SetContentView(Resource.Layout.Main);
            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);            
            // SetActionBar makes the layout's toolbar act as the activity's action bar, and the
            // empty title leaves only the toolbar's own contents visible.
            SetActionBar(toolbar);
            ActionBar.Title = "";
            OwnHomeFragment fragment = new OwnHomeFragment();
            FragmentTransaction fragmentTransaction = FragmentManager.BeginTransaction();
            // On a first start the container is empty, so Add is used here, while the button
            // handlers use Replace to swap out whatever page is already showing.
            fragmentTransaction.Add(Resource.Id.fragment_container, fragment);
            fragmentTransaction.Commit();
            // The own-home button starts highlighted to match the page added above, and each
            // handler sets one button highlighted and the other dimmed, so the pair always shows
            // which page is in the container.
            ImageButton buttonOwn = FindViewById<ImageButton>(Resource.Id.imgOwnHome);
            ImageButton buttonCare = FindViewById<ImageButton>(Resource.Id.imgCareHome);                        
            //set initial buttons 
            buttonOwn.SetImageResource(Resource.Drawable.OwnHome_Highlighted_2015);
            buttonCare.SetImageResource(Resource.Drawable.CareHome_UnHighlighted_R3_2015);

            //attach events
            buttonOwn.Click += delegate {
                buttonOwn.SetImageResource(Resource.Drawable.OwnHome_Highlighted_2015);
                buttonCare.SetImageResource(Resource.Drawable.CareHome_UnHighlighted_R3_2015);
                OwnHomeFragment fragment = new OwnHomeFragment();
                FragmentTransaction fragmentTransaction = FragmentManager.BeginTransaction();
                // A new fragment instance replaces the page in the container on every tap.
                fragmentTransaction.Replace(Resource.Id.fragment_container, fragment);
                fragmentTransaction.Commit();
            };
            // This mirrors the own-home handler: the highlight moves to the care button, and a new
            // CareHomeFragment replaces the page in the container.
            buttonCare.Click += delegate {
                buttonOwn.SetImageResource(Resource.Drawable.OwnHome_UnHighlighted_2015);
                buttonCare.SetImageResource(Resource.Drawable.CareHome_Highlighted_R3_2015);
                CareHomeFragment fragment = new CareHomeFragment();
                FragmentTransaction fragmentTransaction = FragmentManager.BeginTransaction();
                fragmentTransaction.Replace(Resource.Id.fragment_container, fragment);
                fragmentTransaction.Commit();
            };
            // This is set on the UI thread, which also runs the login click handlers.
            // Convert.ToDateTime reads it there, so a reply date written as two leading numbers is
            // read day first and month second.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-GB");
        }

        //overrides
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            return base.OnCreateOptionsMenu(menu);
        }
        /// <summary>
        /// The title is trimmed and upper-cased before it is compared, so "OwnHome " matches, and
        /// any other title opens the care-home page. Add places the new page in the container
        /// without removing a page that is already there.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.TitleFormatted.ToString().Trim().ToUpper() == "OWNHOME")
            {
                OwnHomeFragment fragment = new OwnHomeFragment();
                FragmentTransaction fragmentTransaction = FragmentManager.BeginTransaction();
                fragmentTransaction.Add(Resource.Id.fragment_container, fragment);
                fragmentTransaction.Commit();
            }
            else
            {
                CareHomeFragment fragment = new CareHomeFragment();
                FragmentTransaction fragmentTransaction = FragmentManager.BeginTransaction();
                fragmentTransaction.Add(Resource.Id.fragment_container, fragment);
                fragmentTransaction.Commit();
            }

            return base.OnOptionsItemSelected(item);
        }
        /// <summary>
        /// Only a tab id of CAREHOME, after trimming and upper-casing, highlights the second text
        /// view, and every other id highlights the first.
        /// </summary>
        private void TabHost_TabChanged(object sender, TabHost.TabChangeEventArgs e)
        {
            if (e.TabId.ToUpper().Trim() == "CAREHOME")
            {
                txtTabInfo2.SetBackgroundColor(Color.Blue);
                txtTabInfo.SetBackgroundColor(Color.Gray);
                
            }
            else
            {
                txtTabInfo.SetBackgroundColor(Color.Blue);
                txtTabInfo2.SetBackgroundColor(Color.Gray);
            }
        }
        /// <summary>
        /// The alert uses the platform's stock alert title and icon and has a single OK button. The
        /// OK handler writes to the local flag, which the lambda captures.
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

        /// <summary>
        /// Raw pixels are divided by the display density and the fraction is dropped, so 300 px at
        /// density 2.0 gives 150, and 301 px gives 150 as well.
        /// </summary>
        int ConvertPixelsToDp(float pixelValue)
        {
            return (int)(pixelValue / Resources.DisplayMetrics.Density);
        }
    }
}
