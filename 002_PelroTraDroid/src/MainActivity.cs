using System;

using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.OS;
using Rg.Plugins.Popup.Services;
using Android.Gms.Ads;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace PelroTra.Droid
{
    /// <summary>
    /// Locked to portrait; handling screen size and orientation changes keeps the activity from
    /// being recreated on those changes.
    /// </summary>
    [Activity(Label = "Hindi Recipes By PelroTra ", Icon = "@mipmap/icon", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Add Custom Tab bars
            FormsAppCompatActivity.TabLayoutResource = Resource.Layout.Tabs;
            FormsAppCompatActivity.ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(savedInstanceState);
            // Ads are initialised before the Forms app loads so ad renderers created during
            // loading have an initialised SDK.
            MobileAds.Initialize(ApplicationContext, "YOUR_ADMOB_APP_ID");
            // Popup and Essentials are initialised before Forms.Init and LoadApplication so pages
            // can use them from the start.
            Rg.Plugins.Popup.Popup.Init(this, savedInstanceState);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
        }
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Permission results go to Xamarin.Essentials first so its pending permission requests
            // complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// SendBackPressed reports whether a popup is open. If so, it has closed the top popup
        /// itself; otherwise the callback runs the normal back handling.
        /// </summary>
        public override async void OnBackPressed()
        {

            if (Rg.Plugins.Popup.Popup.SendBackPressed(() =>
            {
                base.OnBackPressed();

            }) )
            {
                // The popup library has already closed the top popup.
            }
        }
    }
}
