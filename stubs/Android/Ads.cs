// Stand-in for Google's mobile ads SDK (Android.Gms.Ads). No ad network is reached: a load marks
// the ad loaded, and showing an interstitial prints "interstitial shown".
using System;
using Android.Content;

namespace Android.Gms.Ads
{
    /// <summary>
    /// MobileAds.Initialize only stores the code given; it does not start any SDK.
    /// </summary>
    public static class MobileAds
    {
        public static string AppId { get; private set; }
        public static void Initialize(Context context, string applicationCode) => AppId = applicationCode;
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public static readonly AdSize LargeBanner = new AdSize(320, 100);
        public static readonly AdSize MediumRectangle = new AdSize(300, 250);
        public static readonly AdSize FullBanner = new AdSize(468, 60);
        public static readonly AdSize Leaderboard = new AdSize(728, 90);
        public static readonly AdSize SmartBanner = new AdSize(-1, -2);

        public int Width { get; }
        public int Height { get; }
        public AdSize(int width, int height) { Width = width; Height = height; }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdView : Android.Views.ViewGroup
    {
        public AdView(Context context) : base(context) { }
        public AdSize AdSize { get; set; }
        public string AdUnitId { get; set; }
        public bool IsLoaded { get; private set; }
        public void LoadAd(AdRequest request) => IsLoaded = true;
    }

    public class InterstitialAd
    {
        /// <summary>
        /// ShownCount exists only in this stub: every Show call adds one, whether or not the ad was
        /// loaded. The SDK's InterstitialAd has no such counter.
        /// </summary>
        public static int ShownCount;

        public InterstitialAd(Context context) { }
        public string AdUnitId { get; set; }
        public bool IsLoaded { get; private set; }

        public void LoadAd(AdRequest request) => IsLoaded = true;

        public void Show()
        {
            IsLoaded = false;
            System.Threading.Interlocked.Increment(ref ShownCount);
            Console.WriteLine("[ad] interstitial shown");
        }
    }
}
