/*
 * Declares a single call that shows an interstitial ad.
 */
namespace PelroTra
{
    public interface IAdInterstitial
    {        
        void ShowAd();
    }
}
