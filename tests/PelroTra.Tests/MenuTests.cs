/*
 * Exercises the side menu and the rating prompt. OpenMenuItem picks entries by id: 1 goes home, 2
 * opens bookmarks, 4 opens feedback, 3 and 5 to 8 each open an address in the browser, and 9
 * shares the store link. The rating test sets applike.likeCount to 5 before each Start and then
 * presses back on home. Each answer resets the count to 0, and with a count of 9 no prompt opens.
 */
using System.IO;
using System.Linq;
using PelroTra.Models;
using PelroTra.Views;
using PelroTra.Views.PopUps;
using SQLite;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static PelroTra.Tests.AppHarness;
using static PelroTra.Tests.UserActions;

namespace PelroTra.Tests
{
    public class MenuTests
    {
        [Fact]
        public void SideMenuOpensEachItsTarget()
        {
            using var app = new AppHarness().Start();
            // Cleared first so only the addresses this test opens are counted.
            Ui(() => Browser.Opened.Clear());
            Ui(() => AppHarness.SideBar.IsPresented = true);
            // Item 1 while home is already shown only closes the menu.
            OpenMenuItem(1);
            WaitUntil(() => !AppHarness.SideBar.IsPresented, "the menu closed");
            OpenMenuItem(2);
            WaitUntil(() => Top is Bookmark, "the bookmarks");
            OpenMenuItem(1);
            WaitUntil(() => Top is Classes.Home, "home again");
            foreach (var id in new[] { 3, 5, 6, 7, 8 })
                OpenMenuItem(id);
            // The five ids open one address each, in the order asserted below.
            WaitUntil(() => Browser.Opened.Count == 5, "five addresses");
            Assert.Equal(new[]
            {
                "http://play.google.com/store/apps/details?id=com.pelrotra.recipes",
                "https://pelrotra.example",
                "https://www.youtube.com/channel/CHANNEL_ID",
                "https://www.facebook.com/pelrotra",
                "https://play.google.com/store/apps/developer?id=Sample+Apps+Studio",
            }, Ui(() => Browser.Opened.ToArray()));

            OpenMenuItem(9);
            WaitUntil(() => Share.Requests.Count > 0, "the share request");
            Assert.Equal("https://play.google.com/store/apps/details?id=com.pelrotra.recipes", Ui(() => Share.Requests.Last().Uri));
            OpenMenuItem(4);
            WaitUntil(() => TopPopup is SendFeedback, "the feedback form");
        }

        /// <summary>
        /// Opens and disposes its own connection for each call, so the test holds no connection
        /// while the app runs.
        /// </summary>
        static void SetLike(AppHarness app, int count)
        {
            using var db = app.Database();
            db.Execute("UPDATE applike SET likeCount = ?", count);
        }

        static int LikeCount(AppHarness app)
        {
            using var db = app.Database();
            return db.ExecuteScalar<int>("SELECT likeCount FROM applike");
        }

        /// <summary>
        /// Runs the activity's back handler on the UI thread, as a hardware back press would.
        /// </summary>
        static void Back(AppHarness app) => Ui(() => app.Activity.OnBackPressed());

        [Fact]
        public void RatingPromptAfterSixStartsUntilNeverShow()
        {
            using var app = new AppHarness().Start();
            // Each answer is paired with the popup it leads to: No opens the feedback form, Can't
            // Decide closes the prompt with no popup after it (a null type), and Yes opens the
            // rate prompt.
            foreach (var (button, next) in new[] { ("btnNo", typeof(SendFeedback)), ("btnCantDecide", null), ("btnYes", typeof(RateAppPopUp)) })
            {
                SetLike(app, 5);
                // The restart after likeCount is set to 5 is what makes the next back press on
                // home show the prompt.
                app.Start();
                Back(app);
                WaitUntil(() => TopPopup is LikeAppPopUp, "the rating prompt");
                Click(TopPopup, button);
                WaitUntil(() => TopPopup?.GetType() == next, "the answer's page");
                // Whatever the answer, likeCount is back to 0 afterwards.
                Assert.Equal(0, LikeCount(app));
            }

            // The rate prompt opened in the last round is still on top; its Yes button opens the
            // store listing.
            Ui(() => Browser.Opened.Clear());
            Click(TopPopup, "btnYes");
            WaitUntil(() => Browser.Opened.Count == 1, "the store page");
            Assert.Equal("http://play.google.com/store/apps/details?id=com.pelrotra.recipes", Ui(() => Browser.Opened[0]));

            SetLike(app, 5);
            app.Start();
            Back(app);
            WaitUntil(() => TopPopup is LikeAppPopUp, "the rating prompt");
            Click(TopPopup, "btnYes");
            WaitUntil(() => TopPopup is RateAppPopUp, "the rate prompt");
            // Declining the rate prompt closes it, and no other popup follows.
            Click(TopPopup, "btnNo");
            WaitUntil(() => TopPopup == null, "the prompt closed");

            // With likeCount at 9, the back press goes straight to the exit toast and no popup
            // opens.
            SetLike(app, 9);
            app.Start();
            Back(app);
            WaitUntil(() => Toasts.Contains("Press back again to exit"), "the exit toast");
            Assert.Null(TopPopup);
        }
    }
}
