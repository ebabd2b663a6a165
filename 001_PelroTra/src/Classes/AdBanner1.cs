/*
 * Declares an ad banner view tinted with the platform accent color, holding a requested size from
 * the nested enum.
 */
using Xamarin.Forms;

namespace PelroTra.Classes
{
    public class AdBanner1 : View
    {
        /// <summary>
        /// Until set, holds Standardbanner, the enum's zero value.
        /// </summary>
        public Sizes Size { get; set; }
        public AdBanner1()
        {
            BackgroundColor = Color.Accent;
        }
        public enum Sizes
        {
            Standardbanner,
            LargeBanner,
            MediumRectangle,
            FullBanner,
            Leaderboard,
            SmartBannerPortrait,
        }
    }
}
