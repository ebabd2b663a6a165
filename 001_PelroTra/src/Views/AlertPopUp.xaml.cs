using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms.Xaml;

namespace PelroTra.Views
{
    /// <summary>
    /// A popup with a title, a message and one button that closes it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertPopUp : PopupPage
    {
        public AlertPopUp(string title, string message)
        {
            InitializeComponent();
            lblTitle.Text = title;
            lblMessage.Text = message;
        }

        private async void btnOk_Clicked(object sender, EventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }
    }
}
