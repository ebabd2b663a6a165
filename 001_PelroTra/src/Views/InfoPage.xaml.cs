/*
 * Shows a popup for one recipe post with a tap target that opens the post's video externally and a
 * bookmark toggle. The constructor keeps the post and video id, and BindUI then sets the bookmark
 * button image from the post's stored state and puts the post id into the button's ClassId. A
 * bookmark tap reads that id and the current image back to decide between adding and removing. For
 * posts whose tableName is "LatestPost" or "PostsByCategory", it updates the SQLite rows, inserts
 * or deletes a BookmarkModel, mirrors the new state into the matching Global list and the post
 * itself, shows a toast and closes the popup.
 */
using PelroTra.Models;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelroTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        string Table;
        string youtubeID;
        GetPostModel Recipe;
        /// <summary>
        /// The plain images mark the stored state and the "_H" variants the highlighted one; a
        /// stored isBookmark of bookmarkImage means not bookmarked.
        /// </summary>
        public const string bookmarkImage = "Bookmark.png";
        public const string bookmarkImageH = "Bookmark_H.png";
        public const string addBookmarkImage = "AddBookmark.png";
        public const string addBookmarkImageH = "AddBookmark_H.png";
        public InfoPage(GetPostModel recipe, string youtubeId, string table)
        {
            Recipe = recipe;
            youtubeID = youtubeId;
            Table = table;
            // BookmarkBtn exists only after InitializeComponent loads the XAML, so BindUI has to
            // run after it.
            InitializeComponent();
            BindUI();
        }

        void BindUI()
        {
            // A stored "Bookmark.png" shows the plain add image, and any other value shows the
            // highlighted one, so a post with an unset isBookmark starts out highlighted.
            if (Recipe.isBookmark == bookmarkImage)
            {
                BookmarkBtn.Source = addBookmarkImage;
            }
            else {
                BookmarkBtn.Source = addBookmarkImageH;
            }

            // The tap handler parses this id back with Convert.ToInt32, so ClassId carries the
            // post id between the two methods.
            BookmarkBtn.ClassId = Recipe.postId.ToString();
        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var current = Connectivity.NetworkAccess;
            var profiles = Connectivity.ConnectionProfiles;
            // Either full internet access or a WiFi profile is enough to try opening the video.
            if (current == NetworkAccess.Internet || profiles.Contains(ConnectionProfile.WiFi))
            {
                // The video id is appended to a watch address, and the page opens in the external
                // browser, not inside the app.
                await Browser.OpenAsync("https://www.youtube.com/watch?v=" + youtubeID, BrowserLaunchMode.External);
            }
            else
            {
                await DisplayAlert("Network Error", "Please check the internet connection", "OK");
            }
        }

        void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            var bookmark = new BookmarkModel();
            var img = (Image)sender;
            int id = Convert.ToInt32(img.ClassId);
            var source = img.Source as FileImageSource;
            // Only these two source tables map to a bookmark table name; for any other value,
            // neither branch below runs and the tap just closes the popup.
            if (Recipe.tableName == "LatestPost")
            {
                bookmark.tableName = Global.LatestName;
            }
            if (Recipe.tableName == "PostsByCategory")
            {
                bookmark.tableName = Global.PostByCatName;
            }
            bookmark.recipeId = id;
            bookmark.title = Recipe.title;
            bookmark.excerpt = Recipe.excerpt;
            bookmark.featuredImage = Recipe.featured_Image;

            if (Recipe.tableName == "LatestPost")
            {
                // The image now shown decides the action: for example, a post stored as
                // "Bookmark.png" shows AddBookmark.png, so a tap takes this add branch and stores
                // Bookmark_H.png.
                if (source.File == addBookmarkImage)
                {
                    BookmarkBtn.Source = addBookmarkImageH;
                    bookmark.isBookmark = bookmarkImageH;
                    DependencyService.Get<ISQLite>().UpdateLatestBookmark(id, bookmarkImageH);
                    DependencyService.Get<ISQLite>().UpdatePost(id, bookmarkImageH, "LatestPost");
                    DependencyService.Get<ISQLite>().InsertBookmark(bookmark);
                    ToastMessage("Added to Bookmark");
                    // The cached list entry with the same id gets the new state too, so screens
                    // built from Global.RecipeList match the database without reloading it.
                    var record = Global.RecipeList.FirstOrDefault(x => x.id == id);
                    if (record != null)
                    {
                        record.isBookmark = bookmarkImageH;
                    }
                    // Updating Recipe as well keeps the caller's object in step with the image
                    // chosen here.
                    Recipe.isBookmark = bookmarkImageH;
                }
                else
                {
                    BookmarkBtn.Source = addBookmarkImage;
                    bookmark.isBookmark = bookmarkImage;
                    DependencyService.Get<ISQLite>().UpdateLatestBookmark(id, bookmarkImage);
                    DependencyService.Get<ISQLite>().UpdatePost(id, bookmarkImage, "LatestPost");
                    DependencyService.Get<ISQLite>().DeleteBookmark(bookmark);
                    ToastMessage("Remove from Bookmark");
                    var record = Global.RecipeList.FirstOrDefault(x => x.id == id);
                    if (record != null)
                    {
                        record.isBookmark = bookmarkImage;
                    }
                    Recipe.isBookmark = bookmarkImage;
                }
            }

            if (Recipe.tableName == "PostsByCategory")
            {
                if (source.File == addBookmarkImage)
                {
                    BookmarkBtn.Source = addBookmarkImageH;
                    bookmark.isBookmark = bookmarkImageH;
                    // Category posts use their own row update in place of UpdateLatestBookmark,
                    // then follow the same steps as the latest-post branch.
                    DependencyService.Get<ISQLite>().UpdatePostbyBookmark(id, bookmarkImageH);
                    DependencyService.Get<ISQLite>().UpdatePost(id, bookmarkImageH, "PostsByCategory");
                    DependencyService.Get<ISQLite>().InsertBookmark(bookmark);
                    ToastMessage("Added to Bookmark");
                    var record = Global.PostsByCategoryList.FirstOrDefault(x => x.id == id);
                    if (record != null)
                    {
                        record.isBookmark = bookmarkImageH;
                    }
                    Recipe.isBookmark = bookmarkImageH;
                }
                else
                {
                    BookmarkBtn.Source = addBookmarkImage;
                    bookmark.isBookmark = bookmarkImage;
                    DependencyService.Get<ISQLite>().UpdatePostbyBookmark(id, bookmarkImage);
                    DependencyService.Get<ISQLite>().UpdatePost(id, bookmarkImage, "PostsByCategory");
                    DependencyService.Get<ISQLite>().DeleteBookmark(bookmark);
                    ToastMessage("Remove from Bookmark");
                    var record = Global.PostsByCategoryList.FirstOrDefault(x => x.id == id);
                    if (record != null)
                    {
                        record.isBookmark = bookmarkImage;
                    }
                    Recipe.isBookmark = bookmarkImage;
                }
            }
            
            // The popup closes after every bookmark tap, whichever branch ran.
            PopupNavigation.Instance.PopAsync();
        }

        public static void ToastMessage(string message)
        {
            // Uses the Android toast API directly with the application context, so this helper
            // runs only on Android.
            Android.Widget.Toast.MakeText(Android.App.Application.Context, message, Android.Widget.ToastLength.Short).Show();
        }

        protected override bool OnBackButtonPressed()
        {
            // Pops only when a popup is open; returning true consumes the back press, so it never
            // reaches the page underneath.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.PopAsync();
            return true;
        }
    }
} 
