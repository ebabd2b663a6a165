/*
 * Asks the user whether they like the app. Each of the three buttons first resets the stored like
 * counter, then closes this popup. "No" then opens a feedback popup, "Yes" opens a rating popup,
 * and "Can't decide" opens nothing.
 */
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelroTra.Views.PopUps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LikeAppPopUp : Rg.Plugins.Popup.Pages.PopupPage
    {
        public LikeAppPopUp()
        {          
            InitializeComponent();
        }

        private async void btnNo_Clicked(object sender, EventArgs e)
        {
            UpdateLikeCount();
            // Closes this popup before the follow-up one is pushed, so the two are not shown
            // stacked.
            await PopupNavigation.Instance.PopAsync(true);
           await PopupNavigation.Instance.PushAsync(new SendFeedback(), true);
        }

        private async void btnYes_Clicked(object sender, EventArgs e)
        {
            UpdateLikeCount();
            await PopupNavigation.Instance.PopAsync(true);
            await PopupNavigation.Instance.PushAsync(new RateAppPopUp(), true);
        }

        private async void btnCantDecide_Clicked(object sender, EventArgs e)
        {
            UpdateLikeCount();
            await PopupNavigation.Instance.PopAsync(true);
        }
        /// <summary>
        /// Writes LikeCount back as 0 only when IsNeverShow is false; otherwise nothing is saved.
        /// </summary>
        private static void UpdateLikeCount()
        {
            Applike appLike = DependencyService.Get<ISQLite>().GetAppLike();
            if (!appLike.IsNeverShow)
            {
                appLike.LikeCount = 0;
                DependencyService.Get<ISQLite>().UpdateAppLike(appLike);
            }
        }
    }
}
