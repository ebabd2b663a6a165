/*
 * Shows one recipe post: its HTML content is shrunk to fit a phone, loaded into a web view, and
 * scanned for an embedded YouTube video whose id drives the video and info buttons. The
 * constructor stores the post, name and table, then binds the UI at once. The id found there is
 * kept in fields and reused by the browser launch and the info popup. The back button closes an
 * open popup first, and otherwise empties the web view and pops the page.
 */
using PelroTra.Classes;
using PelroTra.Models;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelroTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecipePage : ContentPage
    {
        GetPostModel Recipe =null;
        string youtubeId = null;
        string data = null;
        string Name = null;
        string Table = null;
        /// <summary>
        /// Cached result of GetYoutubeId; once non-empty it is returned on every later call without
        /// searching again.
        /// </summary>
        string foundYoutubeId = null;
        public RecipePage(GetPostModel getPostModel ,string name,string table)
        {
            InitializeComponent();
            Recipe = getPostModel;
            Name = name;
            Table = table;

            
            Load();
        }

        /// <summary>
        /// UiBind has no awaits inside, so it finishes before the constructor returns.
        /// </summary>
        public async void Load()
        {
            await UiBind();

        }
        public async Task UiBind()
        {
            RecipeName.Text = Name;
            AppLogo.Source = "TormeVan.png";

            // Replace acts on every occurrence of these digit strings in the HTML, so a 560 by 315
            // frame becomes 300 by 200.
            data = Recipe.content.Replace("560", "300");
            data = data.Replace("315", "200");
            data = data.Replace("550", "300");
            data = data.Replace("550", "200");
  

            // Gives every img tag a fixed 300 by 200 size.
            data = data.Replace("<img", "<img height=\"200\" width=\"300\" align:center ");
            if (data.Contains("src=\"../"))
            {
                data = data.Replace("src=\"../", "src=\"https://pelrotra.com/");
            }
            if (data.Contains("src=\"../../"))
            {
                data = data.Replace("src=\"../../", "src=\"https://pelrotra.com/");
            }
            var source = new HtmlWebViewSource();
            source.Html = data;
            dataWeb.Source = source;

            // Takes the video markup from the first iframe, falling back to an embed tag when no
            // iframe text is found.
            string youtube = Global.GetStringBetween(data, "<iframe", "</iframe>");
            if (string.IsNullOrEmpty(youtube))
            {
                youtube = Global.GetStringBetween(data, "<embed", "</embed>");

            }
            youtubeId = GetYoutubeId(youtube);
            if (string.IsNullOrEmpty(youtubeId))
            {
                // Hides the video button when no id was found, so OpenBrowser is not reached
                // without one.
                YoutubeBtn.IsVisible = false;
            }
        }

        /// <summary>
        /// Tries three markers in turn, stopping at the first that yields text: embed/ up to a
        /// quote, embed/ up to a question mark, then /v/ up to a question mark.
        /// </summary>
        public string GetYoutubeId(string data)
        {
            if (string.IsNullOrEmpty(foundYoutubeId))
            {
                foundYoutubeId = Global.GetStringBetween(data, "embed/", "\"");
            }
            if (string.IsNullOrEmpty(foundYoutubeId))
            {
                foundYoutubeId = Global.GetStringBetween(data, "embed/", "?");
            }
            if (string.IsNullOrEmpty(foundYoutubeId))
            {
                foundYoutubeId = Global.GetStringBetween(data, "/v/", "?");
            }
            return foundYoutubeId;
        }
        private void BtnMenu_Clicked(object sender, EventArgs e)
        {
            ((MasterDetailPage)((NavigationPage)Application.Current.MainPage).CurrentPage).IsPresented = true;
        }

        private void ImageButton_Clicked(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Always returns true, so the platform's own back handling never runs and this page pops
        /// itself.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (PopupNavigation.Instance.PopupStack.Count != 0)
            {
                Global.ClosePopup();
                return true;

            }
            // Empties the web view's HTML before the page is popped.
            var source = new HtmlWebViewSource();
            source.Html = null;
            dataWeb.Source = source;
            Navigation.PopAsync();

            return true;
        }

        private void ImageButton_Clicked_1(object sender, EventArgs e)

        {
            OpenBrowser();

        }

        public async void OpenBrowser()
        {
            var current = Connectivity.NetworkAccess;
            var profiles = Connectivity.ConnectionProfiles;
            // Proceeds when internet access is reported or a WiFi profile is present.
            if (current == NetworkAccess.Internet || profiles.Contains(ConnectionProfile.WiFi))
            {
                await Browser.OpenAsync("https://www.youtube.com/watch?v=" + youtubeId, BrowserLaunchMode.External);
            }
            else
            {
                await DisplayAlert("Network Error" , "Please check the internet connection","OK");
            }
        }

        private async void IBtn_Clicked(object sender, EventArgs e)
        {
            // Not awaited, so the info popup is pushed without waiting for the ad call.
            ShowAd();
            await PopupNavigation.Instance.PushAsync(new InfoPage(Recipe, youtubeId, Table));
        }

        public async Task ShowAd()
        {
            await Task.Run(async () =>
            {
                // The ad call is sent back to the main thread from the background task.
                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        DependencyService.Get<IAdInterstitial>().ShowAd();
                    }
                    catch 
                    {

                        throw;
                    }
                });
            });
        }
    }
}
