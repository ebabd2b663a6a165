/*
 * Shows the cached list of latest recipes ten at a time, lets the user page through it, toggle
 * bookmarks and open a recipe's detail page. The constructor checks connectivity and then loads
 * page one. LoadPage and the paging buttons slice Global.RecipeList by PageNumber, and BindData
 * rebuilds the stack of RecipeControl items on the main thread. Bookmark taps update the on-screen
 * image, the SQLite store and the shared list together. Recipe taps load the full post from
 * SQLite, or else from the API (and then store it), before pushing RecipePage through the PushPage
 * delegate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using PelroTra.Classes;
using PelroTra.Controls;
using PelroTra.Models;
using PelroTra.PelrotraApi;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelroTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Latest : ContentPage
    {
        private string pageName;
        /// <summary>
        /// One-based index of the page on screen; every slice skips (PageNumber - 1) *
        /// ScrollPageSize items.
        /// </summary>
        public int PageNumber = 1;
        public const int ScrollPageSize = 10;
        /// <summary>
        /// Bookmark state is stored as an image file name: this one means not bookmarked, and the
        /// _H variant below means bookmarked.
        /// </summary>
        public const string bookmarkImage = "Bookmark.png";
        public const string bookmarkImageH = "Bookmark_H.png";
        /// <summary>
        /// Set by GetRecipeData and then handed to RecipePage by PushRecipe, so it holds the most
        /// recently opened post.
        /// </summary>
        public GetPostModel Recipe;
        public PelroTra.PelrotraApi.GetPostModelApi RecipeApi;
        /// <summary>
        /// Static, so it is shared by every instance of this page; it holds the slice currently
        /// shown, which the bookmark handler searches.
        /// </summary>
        public static List<GetLatestPostModel> RecipeListPage;
        public static List<GetPostsLatestModelApi> RecipeListApi;
        public Action<ContentPage> PushPage;
        private List<GetLatestPostModel> NextPage;

        public Latest()
        {
            InitializeComponent();
            CheckInternet();
        }

        /// <summary>
        /// Navigation goes through the host-supplied delegate; if PushPage was never assigned, the
        /// call does nothing.
        /// </summary>
        private void NavigateToPage(ContentPage page) => PushPage?.Invoke(page);

        /// <summary>
        /// A connection counts as present when NetworkAccess reports Internet or a WiFi profile
        /// exists. Otherwise, after each dismissed alert the check runs again, repeating until it
        /// passes.
        /// </summary>
        public async void CheckInternet()
        {
            var current = Connectivity.NetworkAccess;
            var profiles = Connectivity.ConnectionProfiles;
            if (current == NetworkAccess.Internet || profiles.Contains(ConnectionProfile.WiFi))
            {
                await LoadPage();
            }
            else
            {

                await DisplayAlert("Network Error", "Please check the internet connection and try again", "OK", "Cancel");
                // Uses the values read before the alert, so this branch gives the same result as
                // the first test.
                if (current == NetworkAccess.Internet || profiles.Contains(ConnectionProfile.WiFi))
                {
                    await LoadPage();
                }
                else
                {
                    CheckInternet();
                }
            }
        }

        public async Task LoadPage()
        {
            // Example: PageNumber 3 gives Skip(20).Take(10), which is items 21 to 30; an empty
            // slice leaves the page unbound.
            RecipeListPage = Global.RecipeList.Skip((PageNumber - 1) * ScrollPageSize).Take(ScrollPageSize).ToList();
            if (RecipeListPage.Count > 0)
            {
                await Task.Run(async () =>
                {

                    BindData();
                });
            }
        }

        public async Task BindData()
        {
            await Task.Run(async () =>
            {
                // Clearing and adding children touches the UI, so the whole rebuild is posted to
                // the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    lblPageNo.Text = PageNumber.ToString();
                    // The slice is taken again here because the paging buttons call BindData
                    // directly after changing PageNumber.
                    RecipeListPage = Global.RecipeList.Skip((PageNumber - 1) * ScrollPageSize).Take(ScrollPageSize).ToList();
                    stackRecipe.Children.Clear();
                    RecipeListPage.ForEach(item =>
                    {
                        RecipeControl recipeControl = new RecipeControl(item.id, item.latestPostId);
                        recipeControl.Image = Global.GetImagePath(item.featuredImage);
                        recipeControl.ImageBookmark = item.isBookmark;
                        recipeControl.TitleText = item.title;
                        recipeControl.DescText = item.excerpt;
                        recipeControl.OnRecipeClick += RecipeControl_OnRecipeClick;

                        Image imgBookmark = (Image)recipeControl.FindByName("imgBookmark");
                        // The recipe id is stored on the bookmark image so the click handler,
                        // which receives only the image, can find the recipe.
                        imgBookmark.ClassId = item.id.ToString();
                        recipeControl.OnBookmarkClick += RecipeControl_OnBookmarkClick;
                        stackRecipe.Children.Add(recipeControl);
                    });
                });
            });
        }

        /// <summary>
        /// Flips the bookmark by comparing the image's current file with bookmarkImage. It then
        /// writes the new state to the latest-bookmark and post tables, inserts or deletes the
        /// bookmark row, and mirrors it into Global.RecipeList so a later rebind shows the same
        /// icon.
        /// </summary>
        private void RecipeControl_OnBookmarkClick(object arg1, EventArgs arg2)
        {
            var img = (Image)arg1;
            int recipeId = Convert.ToInt32(img.ClassId);

            // Only recipes in the slice currently shown are searched.
            var recipe = RecipeListPage.FirstOrDefault(p => p.id == recipeId);
            // Recipes without a featured image are not bookmarked; the tap is ignored.
            if (recipe.featuredImage != null)
            {
                FileImageSource source = (FileImageSource)img.Source;
                BookmarkModel bookmarkModel = new BookmarkModel()
                {
                    tableName = Global.LatestName,
                    recipeId = recipeId,
                    title = recipe.title,
                    excerpt = recipe.excerpt,
                    featuredImage = recipe.featuredImage,
                };
                if (source.File == bookmarkImage)
                {
                    img.Source = bookmarkImageH;
                    ToastMessage("Added to Bookmark");
                    bookmarkModel.isBookmark = bookmarkImageH;
                    DependencyService.Get<ISQLite>().UpdateLatestBookmark(recipeId, bookmarkImageH);
                    DependencyService.Get<ISQLite>().UpdatePost(recipeId, bookmarkImageH, "LatestPost");
                    DependencyService.Get<ISQLite>().InsertBookmark(bookmarkModel);
                    var model = Global.RecipeList.FirstOrDefault(x => x.id == recipeId);
                    if (model != null)
                        model.isBookmark = bookmarkImageH;
                }
                else
                {
                    img.Source = bookmarkImage;
                    ToastMessage("Remove From Bookmark");
                    bookmarkModel.isBookmark = bookmarkImage;
                    DependencyService.Get<ISQLite>().UpdateLatestBookmark(recipeId, bookmarkImage);
                    DependencyService.Get<ISQLite>().UpdatePost(recipeId, bookmarkImage, "LatestPost");
                    DependencyService.Get<ISQLite>().DeleteBookmark(bookmarkModel);
                    var model = Global.RecipeList.FirstOrDefault(x => x.id == recipeId);
                    if (model != null)
                        model.isBookmark = bookmarkImage;
                }
            }
            else
                return;
        }

        /// <summary>
        /// The recipe's title becomes the detail page's name. A LoadScreen popup stays up while the
        /// post is fetched and closes whether or not the fetch succeeded.
        /// </summary>
        private async void RecipeControl_OnRecipeClick(int id, int postId)
        {
            GetLatestPostModel recipe = Global.RecipeList.FirstOrDefault(p => p.latestPostId == postId && p.id == id);
            pageName = recipe.title;
            await PopupNavigation.Instance.PushAsync(new LoadScreen(), true);
            await PushRecipe(id, postId);
            Global.ClosePopup();
        }

        /// <summary>
        /// Calls the Android toast API directly.
        /// </summary>
        public static void ToastMessage(string message) => Android.Widget.Toast.MakeText(Android.App.Application.Context, message, Android.Widget.ToastLength.Short).Show();

        public async Task MessageBoxNoInternet()
        {
            await DisplayAlert("Network Error", "Slow internet please check the internet connection and try again", "Ok");
        }

        /// <summary>
        /// On success an interstitial ad is requested before navigating. On failure, whatever the
        /// cause, the slow-internet message is shown.
        /// </summary>
        public async Task<bool> PushRecipe(int id, int postId)
        {
            if (await GetRecipeData(id, postId))
            {
                ShowAd();
                NavigateToPage(new RecipePage(Recipe, pageName, Global.LatestName));
                return true;
            }
            else
            {
                await MessageBoxNoInternet();
                return false;
            }
        }

        /// <summary>
        /// Looks in SQLite first, keyed by the latest table name and the list id. Only if nothing
        /// is found does it call the API with postId.
        /// </summary>
        public async Task<bool> GetRecipeData(int id, int postId)
        {
            try
            {
                Recipe = DependencyService.Get<ISQLite>().GetPost(Global.LatestName, id);
                if(Recipe != null)
                {
                    return true;
                }
                RecipeApi = await Api.GetPost(postId);
                // The list entry supplies the image and bookmark state that the API result lacks;
                // both must be present to build a post.
                GetLatestPostModel latestModel = Global.RecipeList.Where(x => x.id == id && x.latestPostId == postId).FirstOrDefault();
                if (RecipeApi != null && latestModel != null)
                {
                    Recipe = new GetPostModel()
                    {
                        tableName = Global.LatestName,
                        postId = latestModel.id,
                        title = RecipeApi.Title,
                        excerpt = RecipeApi.excerpt,
                        content = RecipeApi.content,
                        featured_Image = latestModel.featuredImage,
                        viewsCount = RecipeApi.ViewsCount,
                        isBookmark = latestModel.isBookmark,
                    };
                    // Storing the merged post lets the next open of the same recipe return from
                    // the SQLite lookup above.
                    DependencyService.Get<ISQLite>().InsertPost(Recipe);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception is reported to the user and treated as a failed load.
                await DisplayAlert("Something Wrong", ex.Message, "Ok");
                return false;
            }
        }

        /// <summary>
        /// Returning true tells Xamarin.Forms the back press has been handled. An open popup is
        /// closed first; otherwise the page pops itself.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                if (PopupNavigation.Instance.PopupStack.Count != 0)
                {
                    Global.ClosePopup();
                }
                else
                {
                    Navigation.PopAsync();
                }
            }
            catch (Exception exp)
            {
                DisplayAlert("Something Wrong", exp.Message, "Ok");
            }
           return true;
        }

        private async void BackBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Page 1 is the floor; the button does nothing there.
                if (PageNumber > 1)
                {
                    PageNumber--;
                    // Arriving at page 1 disables Back and shows its disabled image; Next is
                    // always re-enabled, since a later page was just left.
                    if (PageNumber == 1)
                    {
                        BackBtn.IsEnabled = false;
                        NextBtn.IsEnabled = true;
                        BackBtn.Source = "BackDBtn.png";
                        NextBtn.Source = "NextBtn.png";
                    }
                    else
                    {
                        BackBtn.IsEnabled = true;
                        NextBtn.IsEnabled = true;
                        BackBtn.Source = "BackBtn.png";
                        NextBtn.Source = "NextBtn.png";
                    }
                    await Task.Run(async () =>
                    {
                        BindData();
                    });
                }
            }
            catch (Exception exp)
            {
                await DisplayAlert("Something Wrong", exp.Message, "Ok");
            }
        }

        private async void NextBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Advances to the candidate page, then temporarily advances once more to check
                // whether a further page exists. Example with 25 recipes going from page 2: page 3
                // holds items 21 to 25; the check for page 4 finds Skip(30) empty, so Next is
                // disabled.
                PageNumber++;
                NextPage = Global.RecipeList.Skip((PageNumber - 1) * ScrollPageSize).Take(ScrollPageSize).ToList();
                if (NextPage.Count() != 0)
                {
                    PageNumber++;
                    if (Global.RecipeList.Skip((PageNumber - 1) * ScrollPageSize).Take(ScrollPageSize).ToList().Count > 0)
                    {
                        NextBtn.IsEnabled = true;
                        BackBtn.IsEnabled = true;
                        BackBtn.Source = "BackBtn.png";
                        NextBtn.Source = "NextBtn.png";
                    }
                    else
                    {
                        NextBtn.IsEnabled = false;
                        BackBtn.IsEnabled = true;
                        BackBtn.Source = "BackBtn.png";
                        NextBtn.Source = "NextDBtn.png";
                    }
                    // Undoes the probe increment so that PageNumber names the page about to be
                    // bound.
                    PageNumber--;
                    await Task.Run(async () =>
                    {
                        BindData();
                    });
                    ShowAd();
                }
                else
                {
                    // The candidate page was empty, so the first increment is undone and the view
                    // stays as it is.
                    PageNumber--;
                }
            }
            catch (Exception exp)
            {
                await DisplayAlert("Something Wrong", exp.Message, "Ok");
            }
        }

        /// <summary>
        /// The interstitial service is called on the main thread.
        /// </summary>
        public async Task ShowAd()
        {
            await Task.Run(async () =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        DependencyService.Get<IAdInterstitial>().ShowAd();
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                });
            });
        }

        private void SearchIcon_Clicked(object sender, EventArgs e)
        {
            NavigateToPage(new SearchLatestRecipe());
        }

        /// <summary>
        /// Closing the app is delegated to the platform service.
        /// </summary>
        private void Exit_Clicked(object sender, EventArgs e)
        {
            DependencyService.Get<IAndroidMethods>().CloseApp();
        }
    }
}
