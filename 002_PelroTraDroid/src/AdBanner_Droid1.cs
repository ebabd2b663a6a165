/*
 * Renders the shared AdBanner1 view on Android as a Google Mobile Ads AdView. The assembly
 * attribute registers the renderer. When the element is first attached, the chosen Size is mapped
 * to an AdSize, an ad unit id is set and one ad request is sent before the AdView becomes the
 * native control.
 */
using Android.Content;
using Android.Gms.Ads;
using Android.Runtime;
using Android.Util;
using PelroTra.Classes;
using PelroTra.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(AdBanner1), typeof(AdBanner_Droid1))]
namespace PelroTra.Droid
{
	public class AdBanner_Droid1 : ViewRenderer
	{
		// Important  use old syntax during xamarin forms view renderer
		Context context = null;
		public AdBanner_Droid1(Context _context) : base(_context)
		{
            context = _context;
		}
		protected override void OnElementChanged( ElementChangedEventArgs<Xamarin.Forms.View> e)
		{
			base.OnElementChanged(e);

			// Only the first attach builds the AdView; swapping in another element later keeps the
			// existing one.
			if (e.OldElement == null)
			{
				AdView adView = new AdView(Context);

				// SmartBannerPortrait maps to SmartBanner, and any value not listed falls back to
				// the standard Banner.
				switch((Element as AdBanner1).Size)
                {
					case AdBanner1.Sizes.Standardbanner:
						adView.AdSize = AdSize.Banner;
						break;
					case AdBanner1.Sizes.LargeBanner:
						adView.AdSize = AdSize.LargeBanner;
						break;
					case AdBanner1.Sizes.MediumRectangle:
						adView.AdSize = AdSize.MediumRectangle;
						break;
					case AdBanner1.Sizes.FullBanner:
						adView.AdSize = AdSize.FullBanner;
						break;
					case AdBanner1.Sizes.Leaderboard:
						adView.AdSize = AdSize.Leaderboard;
						break;
					case AdBanner1.Sizes.SmartBannerPortrait:
						adView.AdSize = AdSize.SmartBanner;
						break;

					default:
						adView.AdSize = AdSize.Banner;
						break;
				}

				// to remove test ad
				adView.AdUnitId = "YOUR_ADMOB_BANNER_UNIT_ID";

				AdRequest.Builder adRequest = new AdRequest.Builder();
				adView.LoadAd(adRequest.Build());
				this.SetNativeControl(adView);
			}
		}
	}
}
