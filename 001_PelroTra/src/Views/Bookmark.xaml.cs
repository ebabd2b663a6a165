/*
 * Shows the user's saved bookmarks from local SQLite storage as pages of ten recipe cards, with
 * Back and Next buttons to move between pages. BindData reloads the whole bookmark list each time
 * and renders the slice for PageNumber, which the button handlers change before calling it.
 * Tapping a card's bookmark icon clears the flag in the post tables and in the shared Global
 * lists, deletes the bookmark row, then rebinds. Tapping a card finds the server post id in the
 * Global list for its table, loads the post from the local cache or the API, shows an interstitial
 * ad and opens a RecipePage.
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
using Android.App;
using Android.Content;
using Android.Widget;

namespace PelroTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Bookmark : ContentPage
    {
        /// <summary>
        /// Table of the bookmark last opened, set by the recipe click handler. GetRecipeData uses
        /// it to choose its branch, and it is passed on to RecipePage.
        /// </summary>
        public string tableName;      
        /// <summary>
        /// Page shown, counted from 1. Page n covers bookmarks (n - 1) * 10 through n * 10 - 1 of
        /// the list.
        /// </summary>
        public int PageNumber = 1;
        public const int ScrollPageSize = 10;
        /// <summary>
        /// Post loaded by GetRecipeData and read by PushRecipe when it opens the RecipePage.
        /// </summary>
        public GetPostModel Recipe;
        public GetPostModelApi RecipeApi;
        /// <summary>
        /// Full bookmark list, reloaded by every BindData call. The click handlers look up
        /// bookmarks in it by their own id.
        /// </summary>
        public List<BookmarkModel> bookmarkModels;
        public const string bookmarkImage = "Bookmark.png";
        public const string bookmarkImageH = "Bookmark_H.png";
        /// <summary>
        /// Title of the bookmark last opened, passed to RecipePage.
        /// </summary>
        string pageName;
        /// <summary>
        /// Page-sized slice that the Next handler reads to check whether a following page exists.
        /// </summary>
        List<BookmarkModel> NextPage = null;

        public Bookmark()
        {
            // Loading starts only after InitializeComponent, because BindData uses the named
            // controls such as stackRecipe and lblPageNo.
            InitializeComponent();
            LoadPage();
        }

        #region "Module"           

        public async void LoadPage()
        {
            try
            {
                await Task.Run(async () => 
                {
                    BindData();           
                });               
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error Message", ex.Message + Environment.NewLine + "Please try again", "Ok");
            }
        }

        public async Task BindData()
        {
            await Task.Run(async () =>
            {
                // The query and the rendering run on the UI thread, because they change controls
                // such as the buttons, labels and stackRecipe.
                Device.BeginInvokeOnMainThread(() =>
                {
                    List<BookmarkModel> models = null;
                    bookmarkModels = DependencyService.Get<ISQLite>().GetBookmark();                   

                    // When there are exactly ten bookmarks, the view goes back to page 1 and both
                    // navigation buttons are disabled.
                    if (bookmarkModels.Count == ScrollPageSize)
                    {
                        PageNumber = 1;
                        BackBtn.IsEnabled = false;
                        NextBtn.IsEnabled = false;
                        BackBtn.Source = "BackDBtn.png";
                        NextBtn.Source = "NextDBtn.png";
                    }

                    if (PageNumber == 1)
                    {
                        models = bookmarkModels.Skip((PageNumber - 1) * ScrollPageSize).Take(ScrollPageSize).ToList();
                    }
                    else
                    {
                        // If the current page is now empty, the view steps back one page. For
                        // example, with 21 bookmarks on page 3, removing one leaves 20, so page 3
                        // is empty and page 2 is shown instead.
                        models = bookmarkModels.Skip((PageNumber - 1) * ScrollPageSize).Take(ScrollPageSize).ToList();
                        if (PageNumber > 1 && models.Count == 0)
                        {
                            PageNumber--;
                            models = bookmarkModels.Skip((PageNumber - 1) * ScrollPageSize).Take(ScrollPageSize).ToList();
                        }
                    }

                    lblPageNo.Text = PageNumber.ToString();

                    if (models.Count > 0)
                    {
                        // A single short first page leaves nothing to page through, so both
                        // buttons are disabled.
                        if (PageNumber == 1 && models.Count < ScrollPageSize)
                        {
                            BackBtn.IsEnabled = false;
                            NextBtn.IsEnabled = false;
                            BackBtn.Source = "BackDBtn.png";
                            NextBtn.Source = "NextDBtn.png";
                        }
                        // Old cards are cleared before the new ones are added, so each call
                        // replaces the page rather than adding to it.
                        stackRecipe.Children.Clear();

                        models.ForEach(item =>
                        {
                            RecipeControl Recipe = new RecipeControl(item.id,item.recipeId);
                            Recipe.Image = Global.GetImagePath(item.featuredImage);
                            Recipe.ImageBookmark = item.isBookmark;
                            Recipe.TitleText = item.title;
                            Recipe.DescText = item.excerpt;
                            Recipe.OnRecipeClick += RecipeControl_OnRecipeClick;
                            // The bookmark's own id travels on the bookmark image's ClassId, as a
                            // recipe id can be in both tables. The bookmark handler reads it back
                            // from there, because it only gets the image as sender.
                            Recipe.FindByName<Image>("imgBookmark").ClassId = item.id.ToString();
                            Recipe.OnBookmarkClick += RecipeControl_OnBookmarkClick;
                            stackRecipe.Children.Add(Recipe);
                        });
                    }
                    else
                    {
                        // With no bookmarks at all, the list area is hidden and the empty-state
                        // grid is shown.
                        DataGrid.IsVisible = false;
                        NoDataGrid.IsVisible = true;
                    }
                });
            });
        }

        /// <summary>
        /// Removes a bookmark. The sender is the bookmark image, and its ClassId holds the bookmark
        /// id as text. Each branch resets the icon, clears the flag in the post tables, deletes the
        /// bookmark row, and updates the matching in-memory list so other pages show the change
        /// without reloading.
        /// </summary>
        private async void RecipeControl_OnBookmarkClick(object arg1, EventArgs arg2)
        {
            var img = (Image)arg1;
            int bookmarkId = Convert.ToInt32(img.ClassId);
            BookmarkModel model = bookmarkModels.FirstOrDefault(p => p.id == bookmarkId);
            // The recipe id, not the bookmark id, is the key in the post tables and in the Global
            // lists.
            int recipeId = model.recipeId;

            // A bookmark with no featured image is left as it is and the view does not rebind.
            if (model.featuredImage != null)
            {
                // The literal "Bookmark.png" is the same value as bookmarkImage, which is the icon
                // for a recipe that is not bookmarked.
                if(model.tableName == "LatestPost")
                {
                    img.Source = bookmarkImage;
                    ToastMessage("Remove From Bookmark");

                    DependencyService.Get<ISQLite>().UpdateLatestBookmark(recipeId, "Bookmark.png");
                    DependencyService.Get<ISQLite>().UpdatePost(recipeId, "Bookmark.png", "LatestPost");
                    DependencyService.Get<ISQLite>().DeleteBookmark(model);

                    var record = Global.RecipeList.FirstOrDefault(x => x.id == recipeId);
                    if(record != null)
                        record.isBookmark = "Bookmark.png";
                }

                if (model.tableName == "PostsByCategory")
                {
                    img.Source = bookmarkImage;
                    ToastMessage("Remove From Bookmark");

                    DependencyService.Get<ISQLite>().UpdatePostbyBookmark(recipeId, "Bookmark.png");
                    DependencyService.Get<ISQLite>().UpdatePost(recipeId, "Bookmark.png", "PostsByCategory");
                    DependencyService.Get<ISQLite>().DeleteBookmark(model);

                    var record = Global.PostsByCategoryList.FirstOrDefault(x => x.id == recipeId);
                    if(record != null)
                        record.isBookmark = "Bookmark.png";
                }

                // Rebinding reloads the list without the deleted row, so the card disappears, and
                // the page steps back if it is now empty.
                await Task.Run(async () =>
                {
                    BindData();
                });
            }
        }

        /// <summary>
        /// Opens a bookmarked recipe. id is the bookmark's own id and postId the recipe id stored on
        /// it. The server post id is looked up in the Global list for the bookmark's table.
        /// </summary>
        private async void RecipeControl_OnRecipeClick(int id, int postId)
        {
            BookmarkModel model = bookmarkModels.FirstOrDefault(p => p.id == id);
            pageName = model.title;
            tableName = model.tableName;

            // A bookmark whose table is neither of the two names handled here does nothing.
            if (tableName == "LatestPost")
            {
                var recipe = Global.RecipeList.Where(x => x.id == postId).FirstOrDefault();
                // A loading popup covers the page while the post loads and is closed afterwards.
                // tableName and pageName are already set here because GetRecipeData and PushRecipe
                // read them.
                await PopupNavigation.Instance.PushAsync(new LoadScreen(), true);
                await PushRecipe(postId, recipe.latestPostId);
                Global.ClosePopup();
            }

            if (tableName == "PostsByCategory")
            {
                var postByCategory = Global.PostsByCategoryList.Where(x => x.id == postId).FirstOrDefault();
                await PopupNavigation.Instance.PushAsync(new LoadScreen(), true);
                await PushRecipe(postId, postByCategory.post_id);
                Global.ClosePopup();
            }      
        }        
        /// <summary>
        /// Shows a short Android toast using the application context, so it needs no page instance.
        /// </summary>
        public static void ToastMessage(string message)
        {
            Toast.MakeText(Android.App.Application.Context, message, ToastLength.Short).Show();
        }

        public async Task MessageBoxNoInternet()
        {
            await DisplayAlert("No Internet", "Please check the internet connection and try again", "Ok");
        }

        public async Task MsgBoxImgProcess()
        {
            await DisplayAlert("Error Message", "Work in progress please wait", "Ok");
        }

        /// <summary>
        /// id is the local recipe id and postId the server post id. The ad is shown and the page
        /// opened only when the post could be loaded, and the return value reports which case
        /// happened.
        /// </summary>
        public async Task<bool> PushRecipe(int id, int postId)
        {
            bool result = false;
            if (await GetRecipeData(id, postId))
            {
                ShowAd();                
                await Navigation.PushAsync(new RecipePage(Recipe, pageName, tableName));
                result = true;
            }
            else
            {
                await DisplayAlert("Network Error", "Please check the internet connection and try again", "Ok");
            }
            return result;
        }

        /// <summary>
        /// The interstitial ad is shown through the platform service on the UI thread.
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
                    catch (Exception ex)
                    {
                        throw;
                    }
                });
            });
        }

        /// <summary>
        /// The local post table is checked first. Only if there is no cached row is the post
        /// fetched from the API. It is then saved locally, so the next time it opens from the
        /// cache.
        /// </summary>
        public async Task<bool> GetRecipeData(int id,int postId)
        {
            try
            {
                Recipe = DependencyService.Get<ISQLite>().GetPost(tableName,id);

                if (Recipe != null)
                {
                    return true;
                }
                RecipeApi = await Api.GetPost(postId);                

                if(tableName == "LatestPost")
                {
                    // The entry must match both the local id and the server id. Its featured image
                    // and bookmark state are combined with the text the API returns.
                    var LatestPost = Global.RecipeList.Where(x => x.id == id && x.latestPostId == postId).FirstOrDefault();
                    if (RecipeApi != null)
                    {
                        Recipe = new GetPostModel { tableName = tableName, postId = LatestPost.id, title = RecipeApi.Title, excerpt = RecipeApi.excerpt, content = RecipeApi.content, featured_Image = LatestPost.featuredImage, viewsCount = RecipeApi.ViewsCount,isBookmark = LatestPost.isBookmark};
                        DependencyService.Get<ISQLite>().InsertPost(Recipe);
                    }
                    // This is false when the API returned nothing, because Recipe is still null
                    // from the failed cache lookup.
                    return Recipe != null;
                }

                if(tableName == "PostsByCategory")
                {
                    var postByCategory = Global.PostsByCategoryList.Where(x => x.id == id && x.post_id == postId).FirstOrDefault();
                    if (RecipeApi != null)
                    {
                        Recipe = new GetPostModel { tableName = tableName, postId = postByCategory.id, title = RecipeApi.Title, excerpt = RecipeApi.excerpt, content = RecipeApi.content, featured_Image = postByCategory.featured_image, viewsCount = RecipeApi.ViewsCount, isBookmark = postByCategory.isBookmark };
                        DependencyService.Get<ISQLite>().InsertPost(Recipe);
                    }
                    return Recipe != null;
                }
                // An unrecognised table name gives false, which makes PushRecipe show its network
                // error.
                return false;                                       
            }
            catch (Exception ex)
            {
                // Any exception, including from the API call, is shown to the user and counts as a
                // failed load.
                await DisplayAlert("Something Wrong", ex.Message, "Ok");
                return false;
            }
        }

        private async void BackBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                // On page 1 this does nothing. For example, going from page 2 to page 1 disables
                // Back and keeps Next enabled.
                if (PageNumber > 1)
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
                        BindData();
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
                // This looks one page ahead, then two. With 25 bookmarks on page 1, the first
                // check sees page 2 (10 items) and the second sees page 3 (5 items), so Next stays
                // enabled. From page 2, page 4 has no items, so Next is disabled. In both cases
                // PageNumber is then set back to the new page before rebinding.
                PageNumber += 1;                
                NextPage = bookmarkModels.Skip((PageNumber - 1) * ScrollPageSize).Take(ScrollPageSize).ToList();

                if (NextPage.Count() > 0)
                {
                    PageNumber += 1;
                    var next = bookmarkModels.Skip((PageNumber - 1) * ScrollPageSize).Take(ScrollPageSize).ToList();

                    if (next.Count > 0)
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
                        BindData();
                    });
                }
                else
                {
                    // Nothing exists past the current page, so the increment is undone.
                    PageNumber -= 1;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Something Wrong", ex.Message, "Ok");
            }
        }
        #endregion
    }
}
