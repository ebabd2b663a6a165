/*
 * Builds the app at startup. It opens or creates the local SQLite database through
 * DependencyService and fills the shared lists in Models.Global with categories, recipes and posts
 * by category. Two background calls then ask the API for newer posts and reload those lists from
 * SQLite when a call returns true. After that, the database version is checked and upgraded if
 * needed, a launch counter is updated, and the once-a-day store version check runs. SideBar then
 * becomes the main page. Start and resume each show an Android toast.
 */
using PelroTra.Controls;
using PelroTra.Models;
using PelroTra.PelrotraApi;
using PelroTra.Views;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PelroTra
{
    public partial class App : Application
    {
        public App()
        {
            try
            {

                InitializeComponent();

                // An inner try means a failure while reading cached data still lets UpgradeDB run
                // and the main page be set.
                try
                {
                    //Assign Value in Global variables from SQLite on Application start
                    DependencyService.Get<ISQLite>().GetConnectionWithCreateDatabase();
                    Models.Global.CategoryList = DependencyService.Get<ISQLite>().GetCategory();
                    // Sorting newest first puts the highest latestPostId at index 0, which
                    // GetLatestPostData reads as the point to fetch after.
                    Models.Global.RecipeList = DependencyService.Get<ISQLite>().GetLatestPost().OrderByDescending(x => x.latestPostId).ToList();
                    Models.Global.PostsByCategoryList = DependencyService.Get<ISQLite>().GetPostByCategoryList();

                    // The constructor does not wait for these calls, so the Global lists are
                    // replaced at some later time, and only when the API reports success.
                    Task.Run(() => { GetLatestPostData(); });
                    Task.Run(() => { GetLatestPostByCategoryData(); });
                }
                catch (Exception)
                {
                    Alert();
                }

                UpgradeDB();
                MainPage = new SideBar();
            }
            catch (Exception)
            {
                Alert();
            }
        }

        async void GetLatestPostData()
        {
            // With no cached posts, 0 fetches every post.
            var latestPostId = Models.Global.RecipeList.FirstOrDefault()?.latestPostId ?? 0;

            //Get Latest Post and store In Sqlite
            if (await Api.GetPostsLatestAfter(latestPostId))
            {
                // Uses the same descending order as the constructor, so the next fetch again
                // starts after the newest id.
                Models.Global.RecipeList = DependencyService.Get<ISQLite>().GetLatestPost().OrderByDescending(x => x.latestPostId).ToList();
            }
        }

        async void GetLatestPostByCategoryData()
        {
            //Get Latest Post by Category and store In Sqlite
            if (await Api.GetPostsByCategoryAfter())
            {
                Models.Global.PostsByCategoryList = DependencyService.Get<ISQLite>().GetPostByCategoryList();
            }
        }

        public async Task<bool> Alert()
        {
            await PopupNavigation.Instance.PushAsync(new AlertPopUp("Error Message", "Please uninstall the app manually. Install the latest version from app store"));
            // Waits 20 seconds after the popup is pushed without holding the calling thread.
            await Task.Delay(20000);
            return true;
        }

        void UpgradeDB()
        {
            // Runs the upgrade only when the stored version is below DATABASE_VERSION, so if the
            // stored version is 2 and the constant is 3, the upgrade runs.
            if (Models.Global.GetDatabaseVersion() < Models.Global.DATABASE_VERSION)
            {
                Models.Global.UpgradeDB();
            }

            UpdateLikeAndUpdateTable();
        }

        void UpdateLikeAndUpdateTable()
        {
            //Update Like
            Applike like = DependencyService.Get<ISQLite>().GetAppLike();

            // Once IsNeverShow is set, the launch count stays as it is.
            if (!like.IsNeverShow)
            {
                like.LikeCount = like.LikeCount + 1;
                DependencyService.Get<ISQLite>().UpdateAppLike(like);
            }

            AppUpdate update = DependencyService.Get<ISQLite>().GetAppUpdate();
            // The date is compared as dd/MM/yyyy text, so only the first launch on a given day
            // saves the date and asks for the store version.
            var today = DateTime.Now.ToString("dd/MM/yyyy");
            if (update.ShowDate != today)
            {
                update.ShowDate = today;
                DependencyService.Get<ISQLite>().UpdateAppUpdate(update);

                Models.Global.GetAndroidStoreAppVersion();
            }
        }

        protected override void OnStart()
        {
            // Calls the Android toast API directly through Android.App.Application.Context.
            Android.Widget.Toast.MakeText(Android.App.Application.Context, "Welcome to Pelrotra Recipes", Android.Widget.ToastLength.Long).Show();
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
            Android.Widget.Toast.MakeText(Android.App.Application.Context, "Welcome back to Pelrotra Recipes", Android.Widget.ToastLength.Long).Show();
        }
    }
}
