/*
 * Code-behind for a popup page from the Rg.Plugins.Popup library, with its layout compiled from
 * XAML.
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelroTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadScreen : PopupPage
    {
        public LoadScreen()
        {
            // Builds the content declared in the XAML, so it must run before the page is shown.
            InitializeComponent();
        }
    }
}
