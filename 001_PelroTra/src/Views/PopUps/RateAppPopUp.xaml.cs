/*
 * Shows a prompt asking the user to rate the app. Declining sets a never-show flag on the locally
 * stored app-like record and closes the popup. Accepting closes the popup and then opens the store
 * listing built from this app's package name.
 */
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelroTra.Views.PopUps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RateAppPopUp : PopupPage
    {
        public RateAppPopUp()
        {
            InitializeComponent();
        }

        private async void btnNo_Clicked(object sender, EventArgs e)
        {
            Applike al = DependencyService.Get<ISQLite>().GetAppLike();
            // The record is written back only when the flag is still unset, so repeated declines
            // skip the update.
            if (!al.IsNeverShow)
            {
                al.IsNeverShow = true;
                DependencyService.Get<ISQLite>().UpdateAppLike(al);
            }
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
        }

        private async void btnYes_Clicked(object sender, EventArgs e)
        {
            // The popup is popped before the launch is awaited, so it is already closed when the
            // store page opens.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();

            await Launcher.OpenAsync(new Uri("http://play.google.com/store/apps/details?id=" + AppInfo.PackageName));
        }
    }
}
