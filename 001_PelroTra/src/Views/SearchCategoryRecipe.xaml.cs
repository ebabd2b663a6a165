/*
 * Filters a category's recipe list, passed in by the caller, as the user types, and shows the
 * matches ten per page with back and next buttons. Typing three or more characters builds
 * RecipeSearchListPage with a case-insensitive title match and resets to page one. BindSearch then
 * slices the current page on the main thread and builds a RecipeControl per item, wiring its
 * recipe and bookmark events. Bookmark toggles write to the ISQLite service and copy the new state
 * into RecipesList and the global category list. Opening a recipe loads it from the local store
 * or, failing that, the API, and navigates to RecipePage behind a loading popup.
 */
using PelroTra.Classes;
using PelroTra.Controls;
using PelroTra.Models;
using PelroTra.PelrotraApi;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelroTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchCategoryRecipe : ContentPage
    {
        public readonly string Name;
        /// <summary>
        /// Recipes per page; page n shows search results at indexes (n-1)*10 through n*10-1.
        /// </summary>
        public const int ScrollPageSize = 10;
        public string pageName;
        private string SearchText { get; set; }
        public static int CategoryId;

        /// <summary>
        /// The two file names double as bookmark state: the plain image means not bookmarked and
        /// the _H image means bookmarked. The bookmark handler compares the icon's current file to
        /// pick the toggle direction, and the same string is stored in isBookmark.
        /// </summary>
        public const string bookmarkImage = "Bookmark.png";
        public const string bookmarkImageH = "Bookmark_H.png";

        /// <summary>
        /// 1-based page index into RecipeSearchListPage, reset to 1 on every new search.
        /// </summary>
        public int PageNumber = 1;
        public GetPostModel Recipe;
        public GetPostModelApi RecipeApi;
        public List<GetPostsByCategoryModelApi> RecipesListApi;
        public List<PostsByCategoryModel> RecipesListPage;
        /// <summary>
        /// Full filtered result set; RecipesListPage holds only the slice on screen, and that slice
        /// is what the bookmark handler searches by id.
        /// </summary>
        public List<PostsByCategoryModel> RecipeSearchListPage;
        /// <summary>
        /// Unfiltered list from the constructor; each search filters this list, not the previous
        /// results.
        /// </summary>
        public List<PostsByCategoryModel> RecipesList;
        private List<PostsByCategoryModel> NextPage;
        public SearchCategoryRecipe(List<PostsByCategoryModel> postsByCategoryModels,string categoryName)
        {
            RecipesList = postsByCategoryModels;
            InitializeComponent();
            lblSearchData.Text = categoryName + " सर्च करें (अंग्रेजी अथवा हिन्दी- न्यून. 3 अक्षर)";
        }

        private async void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An emptied search bar clears the rendered results and brings back the initial search
            // grid.
            if (e.NewTextValue == string.Empty)
            {
                SearchText = null;
                await BindSearchOnCancel();
            }
            else
            {
                // Below three characters the current view is left as is; for example "dal" filters
                // but "da" does nothing.
                if (e.NewTextValue.ToCharArray().Count() > 2)
                {
                    SearchText = e.NewTextValue.ToLower();
                    // Both sides are lowercased, so case is ignored, and Contains matches anywhere
                    // in the title.
                    RecipeSearchListPage = RecipesList.Where(s => s.title.ToLower().Contains(SearchText.ToLower())).ToList();
                    if (RecipeSearchListPage.Count > 0)
                    {
                        SearchDataGrid.IsVisible = false;
                        DataGrid.IsVisible = true;
                        NoDataGrid.IsVisible = false;

                        PageNumber = 1;
                        // Ten or fewer matches fit on one page, so both buttons are disabled; 25
                        // matches leave next enabled and back disabled. The "D" file names are the
                        // disabled-button images.
                        if (PageNumber == 1 && RecipeSearchListPage.Count <= ScrollPageSize)
                        {
                            BackBtn.IsEnabled = false;
                            NextBtn.IsEnabled = false;
                            BackBtn.Source = "BackDBtn.png";
                            NextBtn.Source = "NextDBtn.png";
                        }
                        else
                        {
                            BackBtn.IsEnabled = false;
                            NextBtn.IsEnabled = true;
                            BackBtn.Source = "BackDBtn.png";
                            NextBtn.Source = "NextBtn.png";
                        }
                        await Task.Run(async () =>
                        {
                            BindSearch();
                        });
                    }
                    else
                    {
                        SearchDataGrid.IsVisible = false;
                        DataGrid.IsVisible = false;
                        NoDataGrid.IsVisible = true;
                        lblNoData.Text = "'" + e.NewTextValue + "'" + " की कोई रेसिपी नहीं है";
                    }
                }
            }
        }
        public async Task BindSearchOnCancel()
        {
            // Removes the rendered recipe controls and restores the visibility of the initial
            // search grid.
            stackRecipe.Children.Clear();
            SearchDataGrid.IsVisible = true;
            DataGrid.IsVisible = false;
            NoDataGrid.IsVisible = false;
        }
        public async Task BindSearch()
        {
            await Task.Run(async () =>
            {
                // Task.Run moves work off the UI thread, so control creation and child changes are
                // marshalled back with BeginInvokeOnMainThread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // After the search bar is cleared SearchText is null, so a bind that runs
                    // later renders nothing.
                    if (!string.IsNullOrEmpty(SearchText))
                    {
                        lblPageNo.Text = PageNumber.ToString();
                        // Page 2 skips 10 and takes up to 10, so 25 matches give 10, 10 and 5
                        // items on pages 1 to 3.
                        RecipesListPage = RecipeSearchListPage.Skip((PageNumber - 1) * ScrollPageSize).Take(ScrollPageSize).ToList();
                        if (RecipesListPage.Count > 0)
                        {
                            // Controls are replaced only when the slice has items; an empty slice
                            // leaves the previous ones on screen.
                            stackRecipe.Children.Clear();
                            RecipesListPage.ForEach(item =>
                            {
                                var recipeControl = new RecipeControl(item.id, item.post_id);
                                recipeControl.Image = Models.Global.GetImagePath(item.featured_image);
                                recipeControl.ImageBookmark = item.isBookmark;
                                recipeControl.TitleText = item.title;
                                recipeControl.DescText = item.excerpt;
                                recipeControl.OnRecipeClick += RecipeControl_OnRecipeClick;
                                // The bookmark handler receives the Image as sender, so the row id
                                // is stored in its ClassId and read back there to find the post.
                                recipeControl.FindByName<Image>("imgBookmark").ClassId = item.id.ToString();
                                recipeControl.OnBookmarkClick += RecipeControl_OnBookmarkClick;
                                stackRecipe.Children.Add(recipeControl);

                            });
                        }
                    }
                });
            });
        }

        /// <summary>
        /// Toggles one recipe's bookmark. The id from the Image's ClassId is looked up in the page
        /// currently shown, and nothing changes unless that post has a featured image.
        /// </summary>
        private void RecipeControl_OnBookmarkClick(object arg1, EventArgs arg2)
        {
            var control = (Image)arg1;
            int id = Convert.ToInt32(control.ClassId);
            var post = RecipesListPage.FirstOrDefault(x => x.id == id);
            if (post.featured_image != null)
            {
                var source = control.Source as FileImageSource;
                var bookmark = new BookmarkModel
                {
                    tableName = Models.Global.PostByCatName,
                    recipeId =id,
                    title = post.title,
                    excerpt= post.excerpt,
                    featuredImage =post.featured_image
                };
                // A plain icon means add: show the highlighted icon, set the flag in the post
                // tables and insert a bookmark row. Otherwise the same steps run in reverse and
                // the bookmark row is deleted.
                if (source.File == bookmarkImage)
                {
                    control.Source = bookmarkImageH;
                    ToastMessage("Added to Bookmark");
                    bookmark.isBookmark = bookmarkImageH;
                    DependencyService.Get<ISQLite>().UpdatePostbyBookmark(id, bookmarkImageH);
                    DependencyService.Get<ISQLite>().UpdatePost(id, bookmarkImageH, "PostsByCategory");
                    DependencyService.Get<ISQLite>().InsertBookmark(bookmark);

                    // The state is copied into RecipesList so later searches and pages show the
                    // right icon, and into the global list used by other pages; each null check
                    // skips a list that lacks the id.
                    var listPost = RecipesList.FirstOrDefault(x => x.id == id);
                    if (listPost != null)
                    {
                        listPost.isBookmark = bookmarkImageH;
                    }
                    var globalPost = Models.Global.PostsByCategoryList.FirstOrDefault(x => x.id == id);
                    if (globalPost != null)
                    {
                        globalPost.isBookmark = bookmarkImageH;
                    }
                }
                else
                {
                    control.Source = bookmarkImage;
                    ToastMessage("Remove From Bookmark");
                    bookmark.isBookmark = bookmarkImage;
                    DependencyService.Get<ISQLite>().UpdatePostbyBookmark(id, bookmarkImage);
                    DependencyService.Get<ISQLite>().UpdatePost(id, bookmarkImage, "PostsByCategory");
                    DependencyService.Get<ISQLite>().DeleteBookmark(bookmark);

                    var listPost = RecipesList.FirstOrDefault(x => x.id == id);
                    if (listPost != null)
                    {
                        listPost.isBookmark = bookmarkImage;
                    }
                    var globalPost = Models.Global.PostsByCategoryList.FirstOrDefault(x => x.id == id);
                    if (globalPost != null)
                    {
                        globalPost.isBookmark = bookmarkImage;
                    }
                }
            }
        }

        /// <summary>
        /// Both ids locate the recipe whose title becomes the next page's name. The loading popup
        /// goes up before the fetch, and Models.Global.ClosePopup is called after PushRecipe
        /// returns, whatever its result.
        /// </summary>
        private async void RecipeControl_OnRecipeClick(int id, int postId)
        {
            var recipe = RecipesList.FirstOrDefault(p => p.post_id == postId && p.id == id);
            pageName = recipe.title;
            await PopupNavigation.Instance.PushAsync(new LoadScreen(), true);
            await PushRecipe(id, postId);
            Models.Global.ClosePopup();
        }
        /// <summary>
        /// Navigates, after requesting an interstitial ad, only when the recipe data was obtained.
        /// Otherwise it shows the network message and returns false.
        /// </summary>
        public async Task<bool> PushRecipe(int id, int postId)
        {
            if (await GetRecipeData(id, postId))
            {
                ShowAd();
                await Navigation.PushAsync(new RecipePage(Recipe, pageName,Models.Global.PostByCatName));
                return true;
            }
            MessageBoxNoInternet();
            return false;
        }
        public async Task<bool> GetRecipeData(int id, int postId)
        {
            try
            {
                // The local store is tried first. Only on a miss is the API called, and its result
                // is saved with InsertPost so the next open is served locally. The built model
                // takes title, excerpt, content and views from the API, and id, image and bookmark
                // state from the global list entry.
                Recipe = DependencyService.Get<ISQLite>().GetPost(Models.Global.PostByCatName, id);
                if (Recipe == null)
                {
                    RecipeApi = await Api.GetPost(postId);
                    var post = Models.Global.PostsByCategoryList.Where(x => x.id == id && x.post_id == postId).FirstOrDefault();
                    if (RecipeApi != null)
                    {
                        Recipe = new GetPostModel
                        {
                            tableName = Models.Global.PostByCatName,
                            postId = post.id,
                            title = RecipeApi.Title,
                            excerpt = RecipeApi.excerpt,
                            content = RecipeApi.content,
                            featured_Image = post.featured_image,
                            viewsCount=RecipeApi.ViewsCount,
                            isBookmark=post.isBookmark
                        };
                        DependencyService.Get<ISQLite>().InsertPost(Recipe);
                        return true;
                    }
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the store or the API is shown to the user and reported as
                // failure.
                DisplayAlert("Something Wrong", ex.Message, "Ok");
                return false;
            }
        }
        private async void BackBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Back does nothing on page 1. Landing on page 1 disables back; any other page
                // keeps both buttons enabled because a later page exists.
                if(PageNumber>1)
                {
                    PageNumber -= 1;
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
                        BindSearch();
                    });
                }
                
            }
            catch (Exception ex)
            {
                await DisplayAlert("Something Wrong", ex.Message, "Ok");
            }
        }
        private async void NextBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Advances and checks that the new page has items. PageNumber is then bumped once
                // more to test whether a further page exists, which sets the next button's state,
                // and is stepped back before binding. With 25 matches, page 2 finds 5 items on
                // page 3, so next stays enabled; on page 3 the test of page 4 finds none and
                // disables next.
                PageNumber += 1;
                NextPage = RecipeSearchListPage.Skip((PageNumber - 1) * ScrollPageSize).Take(ScrollPageSize).ToList();
                if (NextPage.Count() > 0)
                {
                    PageNumber += 1;
                    var nextList = RecipeSearchListPage.Skip((PageNumber - 1) * ScrollPageSize).Take(ScrollPageSize).ToList();
                    if (nextList.Count > 0)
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
                    PageNumber -= 1;
                    await Task.Run(async () =>
                    {
                        BindSearch();
                    });
                    // An interstitial ad is requested after each successful move forward.
                    ShowAd();
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Something Wrong", ex.Message, "Ok");
            }
        }
        /// <summary>
        /// Switches to the main thread to call the platform interstitial service; exceptions are
        /// rethrown unchanged.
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
        public static void ToastMessage(string message)
        {
            // Shows a short Android toast using the application context, so it needs no page
            // reference.
            Android.Widget.Toast.MakeText(Android.App.Application.Context, message, Android.Widget.ToastLength.Short).Show();
        }
        public async Task MessageBoxNoInternet()
        {
            // Shown by PushRecipe whenever the recipe could be found neither locally nor through
            // the API.
            await DisplayAlert("Network Error", "Slow internet please check the internet connection and try again", "Ok");
        }
    }
}
