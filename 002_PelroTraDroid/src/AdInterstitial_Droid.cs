/*
 * Android side of IAdInterstitial, registered with DependencyService. One InterstitialAd built on
 * the application context starts loading in the constructor. ShowAd displays it only once loading
 * has finished, then always asks for the next ad.
 */
using Android.Content;
using Android.Gms.Ads;
using Android.Runtime;
using Android.Util;
using PelroTra.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.Dependency(typeof(AdInterstitial_Droid))]
namespace PelroTra.Droid
{
    public class AdInterstitial_Droid : IAdInterstitial
    {

        InterstitialAd interstitialAd;

        public AdInterstitial_Droid()
        {
            interstitialAd = new InterstitialAd(Android.App.Application.Context);

            // to remove test ad 
            interstitialAd.AdUnitId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
            LoadAd();
        }

        void LoadAd()
        {
            AdRequest.Builder adRequest = new AdRequest.Builder();
            interstitialAd.LoadAd(adRequest.Build());
        }

        public void ShowAd()
        {
            if (interstitialAd.IsLoaded)
            {
                interstitialAd.Show();
            }
            // This runs even when nothing was shown, so a call made before the first load
            // completes just requests again.
            LoadAd();


        }

    }
}
