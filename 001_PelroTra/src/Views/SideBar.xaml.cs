/*
 * Builds the app's side drawer: a master-detail page whose menu list holds nine items, each with a
 * numeric id, a title and an icon, bound to the drawer's list view, while the detail area is a
 * navigation stack rooted at the home page. When a row is tapped, the handler switches on the
 * item's id to move within that stack, show a feedback popup, open an outside link or start the
 * platform share sheet, then closes the drawer and clears the list's selection. The ids set in the
 * constructor must match the switch cases for a row to do anything.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelroTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SideBar : MasterDetailPage
    {
        /// <summary>
        /// The order of items in this list is the order the rows appear in the drawer.
        /// </summary>
        public List<Models.MasterPageItem> menuList { get; set; }

        public SideBar()
        {
            InitializeComponent();
            // Hides this page's own bar when it sits inside a NavigationPage, so only the bar of
            // the detail stack is shown.
            NavigationPage.SetHasNavigationBar(this, false);
            menuList = new List<Models.MasterPageItem>();
            Models.MasterPageItem home = new Models.MasterPageItem()
            { id = 1, Title = "होम", Icon = "Home.png" };
            Models.MasterPageItem bookmark = new Models.MasterPageItem()
            { id = 2, Title = "बुकमार्क", Icon = "BookmarkIcon.png" };
            Models.MasterPageItem rateUs = new Models.MasterPageItem()
            { id = 3, Title = "रेट करें", Icon = "RateUs.png" };
            Models.MasterPageItem feedback = new Models.MasterPageItem()
            { id = 4, Title = "फीडबैक दें", Icon = "SendFeedback.png" };
            Models.MasterPageItem website = new Models.MasterPageItem()
            { id = 5, Title = "रेसिपी वेबसाइट", Icon = "Website.png" };
            Models.MasterPageItem channel = new Models.MasterPageItem()
            { id = 6, Title = "यूट्यूब चैनल", Icon = "Youtube.png" };
            Models.MasterPageItem facebook = new Models.MasterPageItem()
            { id = 7, Title = "फेसबुक पेज", Icon = "Facebook.png" };
            Models.MasterPageItem otherapp = new Models.MasterPageItem()
            { id = 8, Title = "अन्य एप्स", Icon = "OtherApp.png" };
            Models.MasterPageItem shareicon = new Models.MasterPageItem()
            { id = 9, Title = "ऐप शेयर करें", Icon = "ShareIcon.png" };
            menuList.Add(home);
            menuList.Add(bookmark);
            menuList.Add(rateUs);
            menuList.Add(feedback);
            menuList.Add(website);
            menuList.Add(channel);
            menuList.Add(facebook);
            menuList.Add(otherapp);
            menuList.Add(shareicon);
            // Assigned once; a plain List raises no change notifications, so items added later
            // would not appear unless ItemsSource is set again.
            navigationDrawerList.ItemsSource = menuList;
            // Detail must be a NavigationPage because the tap handler casts it to one to push and
            // pop pages.
            Detail = new NavigationPage(new Classes.Home());
        }

        private async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // An id outside 1 to 9 matches no case, so the tap only clears the selection.
                switch ((e.Item as Models.MasterPageItem).id)
                {
                    // Home is the root of Detail, so the pages pushed over it are popped and
                    // nothing is pushed.
                    case 1: //Home
                        await (this.Detail as NavigationPage).PopToRootAsync();
                        IsPresented = false;
                        break;

                    case 2: //Bookmark
                        // A new bookmark page is pushed on each tap, so repeated taps stack copies
                        // above Home until Home pops them.
                        await (this.Detail as NavigationPage).PushAsync(new Bookmark());
                        IsPresented = false;
                        break;

                    case 3: //Rate Us
                        // The store link uses the running app's package name, e.g. a package of
                        // com.pelrotra.recipes gives details?id=com.pelrotra.recipes.
                        await Launcher.OpenAsync(new Uri("http://play.google.com/store/apps/details?id=" + AppInfo.PackageName));
                        IsPresented = false;
                        break;

                    case 4: //FeedBack us
                        // The feedback page opens through the popup plugin over the whole screen,
                        // not on the detail stack.
                        await PopupNavigation.Instance.PushAsync(new SendFeedback());
                        IsPresented = false;
                        break;

                    case 5: //Website
                        // SystemPreferred lets the platform show the page in an in-app browser
                        // view where one is available.
                        await Browser.OpenAsync("https://pelrotra.example", BrowserLaunchMode.SystemPreferred);
                        IsPresented = false;
                        break;

                    case 6: //YouTube Channel
                        await Browser.OpenAsync("https://www.youtube.com/channel/CHANNEL_ID", BrowserLaunchMode.SystemPreferred);
                        IsPresented = false;
                        break;

                    case 7: //Facebook Page
                        await Browser.OpenAsync("https://www.facebook.com/pelrotra", BrowserLaunchMode.SystemPreferred);
                        IsPresented = false;
                        break;

                    case 8: //Other App
                        await Browser.OpenAsync("https://play.google.com/store/apps/developer?id=Sample+Apps+Studio", BrowserLaunchMode.SystemPreferred);
                        IsPresented = false;
                        break;

                    case 9: //Share App
                        // The link goes in Uri, separate from the text, and the platform share
                        // sheet decides how to combine them.
                        ShareTextRequest shareTextRequest = new ShareTextRequest();
                        shareTextRequest.Title = "Hindi Recipes By PelroTra";
                        shareTextRequest.Text = "I liked this app 'Hindi Recipes By PelroTra' for Android phones! " +
                                                "Click on the link below to try it out" + Environment.NewLine + "URL : ";
                        shareTextRequest.Uri = "https://play.google.com/store/apps/details?id=com.pelrotra.recipes";
                        await Share.RequestAsync(shareTextRequest);
                        IsPresented = false;
                        break;
                }

                ((ListView)sender).SelectedItem = null;
            }
            catch (Exception ex)
            {
                // Rethrows whatever a case raised, with the selection left uncleared; in an async
                // void handler the exception reaches the synchronization context, not a caller.
                throw ex;
            }
        }
    }
}
