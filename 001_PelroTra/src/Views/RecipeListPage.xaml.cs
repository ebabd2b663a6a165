/*
 * Shows the recipes of one category in pages of ten, lets the user bookmark them and opens a
 * recipe's detail page. The constructor filters the shared global post list by category, and
 * BindData then renders the current page slice as RecipeControl items on the main thread. The Back
 * and Next handlers change PageNumber and call BindData again. Bookmark taps update SQLite and the
 * in-memory lists. A recipe tap loads the post from the SQLite cache or else from the API, then
 * navigates to RecipePage.
 */
using PelroTra.Controls;
using PelroTra.Models;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PelroTra.PelrotraApi;
using System.Threading.Tasks;
using Android;

namespace PelroTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecipeListPage : ContentPage
    {
        /// <summary>
        /// Rows per page. Page n covers sorted items (n-1)*10 up to n*10-1.
        /// </summary>
        public const int ScrollPageSize = 10;
        public string pageName;
        /// <summary>
        /// Static, so it is shared by all instances, and each new page overwrites it.
        /// </summary>
        public static int CategoryId;
        public readonly string Name;
        /// <summary>
        /// These file names are the two bookmark states. The current image source is compared
        /// against bookmarkImage to decide the toggle, and the chosen name is stored as the post's
        /// isBookmark value.
        /// </summary>
        public const string bookmarkImage = "Bookmark.png";
        public const string bookmarkImageH = "Bookmark_H.png";
        private string SearchText { get; set; }
        public int PageNumber = 1;
        public GetPostModel Recipe;
        public GetPostModelApi RecipeApi;
        public List<GetPostsByCategoryModelApi> RecipesListApi;

        /// <summary>
        /// The slice currently on screen. Bookmark taps look up their post here, so only visible
        /// items can be toggled.
        /// </summary>
        public List<PostsByCategoryModel> RecipesListPage;
        public List<PostsByCategoryModel> RecipesList;
        /// <summary>
        /// Holds the look-ahead slice used by NextBtn_Clicked to test whether a following page has
        /// any rows.
        /// </summary>
        private List<PostsByCategoryModel> NextPage;

        public RecipeListPage(int categoryId, string name)
        {
            CategoryId = categoryId;
            // Filtering and sorting happen before InitializeComponent, so RecipesList is ready for
            // the visibility check that follows.
            var posts = Global.PostsByCategoryList.Where(x => x.category_id == CategoryId).ToList();
            // Higher post_id values come first, so page 1 holds the largest ids.
            RecipesList = posts.OrderByDescending(x => x.post_id).ToList();


            Name = name;
            InitializeComponent();

            // Runs after InitializeComponent, because the grids and label exist only once the XAML
            // is loaded.
            if (RecipesList.Count > 0)
            {
                DataGrid.IsVisible = true;
                NoDataGrid.IsVisible = false;
            }
            else
            {
                DataGrid.IsVisible = false;
                NoDataGrid.IsVisible = true;
                lblNoData.Text = name + " कैटेगरी में कोई रेसिपी नहीं हैं";
            }

            LoadPage();
        }

        public async void LoadPage()
        {
            PageTitle.Text = Name;
            await Task.Run(async () =>
            {
                BindData();
            });
        }

        public async Task BindData()
        {
            await Task.Run(async () =>
            {
                Device.BeginInvokeOnMainThread(() =>
            {

                lblPageNo.Text = PageNumber.ToString();
                // Example: with PageNumber 3 this skips 20 items and takes up to 10, giving sorted
                // items 21 to 30.
                RecipesListPage = RecipesList.Skip((PageNumber - 1) * ScrollPageSize).Take(ScrollPageSize).ToList();
                if (PageNumber == 1)
                {

                    // Both arrows are disabled only when the first page has fewer than ten items.
                    // With exactly ten or more they keep their current state.
                    if (RecipesListPage.Count < ScrollPageSize)
                    {
                        BackBtn.IsEnabled = false;
                        NextBtn.IsEnabled = false;
                        BackBtn.Source = "BackDBtn.png";
                        NextBtn.Source = "NextDBtn.png";
                    }
                }

                // The stack is cleared before rebuilding, so the previous page's controls are
                // dropped on each bind.
                stackRecipe.Children.Clear();
                RecipesListPage.ForEach(item =>
                {
                    var recipe = new RecipeControl(item.id, item.post_id);
                    recipe.Image = Global.GetImagePath(item.featured_image);
                    recipe.ImageBookmark = item.isBookmark;
                    recipe.TitleText = item.title;
                    recipe.DescText = item.excerpt;
                    recipe.OnRecipeClick += RecipeControl_OnRecipeClick;

                    Image img = recipe.FindByName<Image>("imgBookmark");
                    // The row id is stored on the bookmark image so the click handler, which
                    // receives that Image as its sender, can find the matching post.
                    img.ClassId = item.id.ToString();
                    recipe.OnBookmarkClick += RecipeControl_OnBookmarkClick;
                    stackRecipe.Children.Add(recipe);

                });

            });
            });
        }

        private void RecipeControl_OnBookmarkClick(object arg1, System.EventArgs arg2)
        {
            // The sender is expected to be the Image whose ClassId was set in BindData.
            Image img = (Image)arg1;
            int id = Convert.ToInt32(img.ClassId);
            PostsByCategoryModel post = RecipesListPage.FirstOrDefault(p => p.id == id);
            if (post.featured_image != null)
            {
                FileImageSource source = img.Source as FileImageSource;

                BookmarkModel bookmark = new BookmarkModel
                {
                    tableName = Global.PostByCatName,
                    recipeId = id,
                    title = post.title,
                    excerpt = post.excerpt,
                    featuredImage = post.featured_image
                };
                // If the image shows the plain icon, the recipe is being bookmarked. Otherwise it
                // is being unbookmarked.
                if (source.File == bookmarkImage)
                {
                    img.Source = bookmarkImageH;
                    ToastMessage("Added to Bookmark");
                    bookmark.isBookmark = bookmarkImageH;
                    DependencyService.Get<ISQLite>().UpdatePostbyBookmark(id, bookmarkImageH);


                    DependencyService.Get<ISQLite>().UpdatePost(id, bookmarkImageH, "PostsByCategory");

                    DependencyService.Get<ISQLite>().InsertBookmark(bookmark);


                    // The in-memory copies are updated too, so that re-binding this page or
                    // opening another page built from the global list shows the new state without
                    // rereading SQLite.
                    PostsByCategoryModel recipeFeatured = RecipesList.FirstOrDefault(x => x.id == id);
                    if (recipeFeatured != null)
                        recipeFeatured.isBookmark = bookmarkImageH;

                    PostsByCategoryModel recipeMain = Global.PostsByCategoryList.FirstOrDefault(x => x.id == id);
                    if (recipeMain != null)
                        recipeMain.isBookmark = bookmarkImageH;


                }
                else
                {
                    img.Source = bookmarkImage;
                    ToastMessage("Remove From Bookmark");
                    bookmark.isBookmark = bookmarkImage;
                    DependencyService.Get<ISQLite>().UpdatePostbyBookmark(id, bookmarkImage);


                    DependencyService.Get<ISQLite>().UpdatePost(id, bookmarkImage, "PostsByCategory");


                    DependencyService.Get<ISQLite>().DeleteBookmark(bookmark);

                    PostsByCategoryModel recipeFeatured = RecipesList.FirstOrDefault(x => x.id == id);
                    if (recipeFeatured != null)
                        recipeFeatured.isBookmark = bookmarkImage;

                    PostsByCategoryModel recipeMain = Global.PostsByCategoryList.FirstOrDefault(x => x.id == id);
                    if (recipeMain != null)
                        recipeMain.isBookmark = bookmarkImage;
                }

            }
        }

        /// <summary>
        /// The post's title becomes pageName, which is passed on to RecipePage. The loading popup
        /// stays up until PushRecipe finishes, whether it succeeds or not.
        /// </summary>
        private async void RecipeControl_OnRecipeClick(int id, int postId)
        {
            PostsByCategoryModel post = RecipesList.FirstOrDefault(p => p.post_id == postId && p.id == id);
            pageName = post.title;
            await PopupNavigation.Instance.PushAsync(new LoadScreen(), true);
            await PushRecipe(id, postId);
            Global.ClosePopup();
        }

        public static void ToastMessage(string message)
        {
            // Shows a native Android short toast through the application context, so it works
            // without a page reference.
            Android.Widget.Toast.MakeText(Android.App.Application.Context, message, Android.Widget.ToastLength.Short).Show();
        }

        public async void MessageBoxNoInternet()
        {
            await DisplayAlert("No Internet", "Please check the internet connection and try again", "Ok");
        }

        public async Task MsgBoxImgProcess()
        {
            await DisplayAlert("Error Message", "Work in progress please wait", "Ok");
        }

        /// <summary>
        /// Any false result from GetRecipeData, including a null API reply, is reported to the user
        /// as a missing internet connection.
        /// </summary>
        public async Task<bool> PushRecipe(int id, int postId)
        {
            if (await GetRecipeData(id, postId))
            {
                ShowAd();
                await Navigation.PushAsync(new RecipePage(Recipe, pageName, Global.PostByCatName));
                return true;
            }
            MessageBoxNoInternet();
            return false;
        }

        public async Task<bool> GetRecipeData(int id, int postId)
        {
            try
            {
                // The local SQLite copy, keyed by the local row id, is tried first, so a post
                // opened once before needs no network call.
                Recipe = DependencyService.Get<ISQLite>().GetPost(Global.PostByCatName, id);
                if (Recipe != null)
                {
                    return true;
                }
                // The API is queried by the server post id, while the cache above is queried by
                // the local id.
                RecipeApi = await Api.GetPost(postId);
                if (RecipeApi != null)
                {
                    PostsByCategoryModel post = Global.PostsByCategoryList.Where(x => x.id == id && x.post_id == postId).FirstOrDefault();
                    // Text fields come from the API, while the image and bookmark state come from
                    // the local list entry. postId is set to the local id, which matches the key
                    // GetPost uses.
                    Recipe = new GetPostModel
                    {
                        tableName = Global.PostByCatName,
                        postId = post.id,
                        title = RecipeApi.Title,
                        excerpt = RecipeApi.excerpt,
                        content = RecipeApi.content,
                        featured_Image = post.featured_image,
                        viewsCount = RecipeApi.ViewsCount,
                        isBookmark = post.isBookmark
                    };

                    // Caching the post here means the next open of this recipe returns at the
                    // SQLite check above.
                    DependencyService.Get<ISQLite>().InsertPost(Recipe);
                    return true;
                }
                return false;
            }
            catch (Exception x)
            {
                await DisplayAlert("Something Wrong", x.Message, "Ok");
                return false;
            }
        }

        private async void BackBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (PageNumber > 1)
                {
                    PageNumber = PageNumber - 1;
                    // Going back always leaves a later page, so Next is re-enabled. Back is
                    // disabled only on reaching page 1.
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
            catch (Exception x)
            {
                await DisplayAlert("Something Wrong", x.Message, "Ok");
            }
        }



        private async void NextBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                // PageNumber is raised to test whether the requested page has rows. Example: with
                // 25 recipes on page 1, page 2 has 10 rows, so paging goes ahead.
                PageNumber = PageNumber + 1;
                NextPage = RecipesList.Skip((PageNumber - 1) * ScrollPageSize).Take(ScrollPageSize).ToList();

                if (NextPage.Count > 0)
                {
                    // The number is raised once more to look one page further ahead. In the
                    // example, page 3 has 5 rows, so Next stays enabled. Moving from page 2, page
                    // 4 has 0 rows, so Next is disabled.
                    PageNumber = PageNumber + 1;
                    var RecipesListNextPage = RecipesList.Skip((PageNumber - 1) * ScrollPageSize).Take(ScrollPageSize).ToList();
                    if (RecipesListNextPage.Count > 0)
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
                    // The look-ahead step is undone, so BindData renders the requested page and
                    // not the one after it.
                    PageNumber = PageNumber - 1;
                    await Task.Run(async () =>
                    {
                        BindData();
                    });
                    ShowAd();
                }
                else
                {
                    // Nothing exists past the current page, so the increment is undone.
                    PageNumber = PageNumber - 1;
                }
            }
            catch (Exception x)
            {
                await DisplayAlert("Something Wrong", x.Message, "Ok");
            }
        }

        public async Task ShowAd()
        {
            await Task.Run(async () =>
            {
                // The interstitial is shown on the main thread. Any exception is rethrown
                // unchanged.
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

        private async void SearchIcon_Clicked(object sender, EventArgs e)
        {
            // The search page receives the full sorted category list, not just the current page
            // slice.
            await Navigation.PushAsync(new SearchCategoryRecipe(RecipesList, Name));
        }
    }
}
