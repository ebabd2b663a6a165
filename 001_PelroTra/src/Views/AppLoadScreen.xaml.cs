/*
 * Code-behind for a Rg.Plugins.Popup page; its constructor only calls InitializeComponent, which
 * loads the XAML layout that XamlCompilation compiles at build time.
 */
using Android.Content.PM;
using Android.Runtime;
using Rg.Plugins.Popup.Services;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelroTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppLoadScreen : Rg.Plugins.Popup.Pages.PopupPage
    {
        public AppLoadScreen()
        {
            InitializeComponent();
        }
    }
}
