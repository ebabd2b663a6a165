/*
 * Runs the app with and without the test server and checks what it stores and shows. At start the
 * app refreshes LatestPost and PostsByCategory from the server, skipping a post without an image.
 * A recipe is fetched once into the Post table and read from there afterwards, and without a
 * server a recipe not yet cached raises a network alert. The feedback and update-prompt tests
 * check alert texts, an error reply, a reply that never comes, and that the update prompt depends
 * on the version the store reports.
 */
using System;
using System.IO;
using System.Linq;
using PelroTra.Controls;
using PelroTra.Models;
using PelroTra.Views;
using PelroTra.Views.PopUps;
using RecipeServer;
using Rg.Plugins.Popup.Services;
using SQLite;
using Xamarin.Forms;
using Xunit;
using static PelroTra.Tests.AppHarness;
using static PelroTra.Tests.UserActions;

namespace PelroTra.Tests
{
    public class ServerTests
    {
        [Fact]
        public void RefreshAtStartStoresTheNewerPostsExceptOneWithoutImage()
        {
            using var app = new AppHarness().WithServer().Start();

            // Each list is polled on its own, because both fill in the background after Start
            // returns.
            WaitUntil(() => Global.RecipeList.First().latestPostId == 1043, "the latest refresh");
            WaitUntil(() => Global.PostsByCategoryList.Any(p => p.post_id == 1043 && p.category_id == 5), "the category refresh");
            // Server posts 1039 to 1043 arrive except 1041, the one without an image, which is
            // also missing from the LatestPost table.
            Assert.Equal(new[] { 1039, 1040, 1042, 1043 }, Global.RecipeList.Select(p => p.latestPostId).Where(id => id > 1038).OrderBy(id => id));
            // A post is stored once for each category it belongs to, so 1039 gives two rows.
            Assert.Equal(new[] { "1039/2", "1039/3", "1040/2", "1042/4", "1043/5" },
                Global.PostsByCategoryList.Where(p => p.post_id > 1038).Select(p => p.post_id + "/" + p.category_id).OrderBy(s => s));
            using var db = app.Database();
            Assert.Equal(0, db.ExecuteScalar<int>("SELECT COUNT(*) FROM LatestPost WHERE latestPostId = 1041"));
        }

        [Fact]
        public void RefreshFillsAnEmptyCacheAndACategoryWithoutPosts()
        {
            using var app = new AppHarness().Start();
            using (var db = app.Database())
            {
                // Emptying LatestPost and one category's rows makes the refresh refill everything,
                // including posts older than 1038.
                db.Execute("DELETE FROM LatestPost");
                db.Execute("DELETE FROM PostsByCategory WHERE category_id = 4");
            }
            app.WithServer().Start();

            // 42 counts every server post that has an image.
            WaitUntil(() => Global.RecipeList.Count == 42, "every post with an image");
            WaitUntil(() => Global.PostsByCategoryList.Count(p => p.category_id == 4) == 3, "the category's posts");
            Assert.Equal(new[] { 1019, 1020, 1042 }, Global.PostsByCategoryList.Where(p => p.category_id == 4).Select(p => p.post_id).OrderBy(id => id));
        }

        [Fact]
        public void RecipeIsFetchedOnceThenReadFromThePostTable()
        {
            using var app = new AppHarness().WithServer().Start();
            var latest = Tab<Latest>(1);
            var stack = latest.FindByName<StackLayout>("stackRecipe");
            WaitUntil(() => stack.Children.Count == 10, "the latest recipes");
            var card = (RecipeControl)stack.Children[0];

            Tap(card);
            WaitUntil(() => Top is RecipePage, "the recipe page");
            // Opening the recipe once stores one Post row keyed by source table and id.
            using (var db = app.Database())
                Assert.Equal(1, db.ExecuteScalar<int>("SELECT COUNT(*) FROM Post WHERE tableName = 'LatestPost' AND postId = ?", card.ID));

            Ui(() => Detail.PopAsync());
            // With the harness disposed and the settings at a closed port, the second open can
            // only succeed from the stored Post row.
            app.Dispose();
            PointSettingsAt(ClosedPort);
            Tap(card);
            WaitUntil(() => Top is RecipePage, "the recipe page read from the Post table");
        }

        [Fact]
        public void UncachedRecipeWithoutServerAlertsAndStaysOnTheList()
        {
            using var app = new AppHarness().Start();
            var stack = Tab<Latest>(1).FindByName<StackLayout>("stackRecipe");
            WaitUntil(() => stack.Children.Count == 10, "the latest recipes");
            // No server was attached, so the first card has no cached recipe and the tap raises
            // the alert; answering it closes the loading screen and Home stays on top.
            Tap(Ui(() => stack.Children[0]));
            WaitUntil(() => Forms.OpenAlerts.Count == 1, "the network alert");
            Assert.Equal("Network Error", Ui(() => Forms.OpenAlerts[0].Title));
            Forms.AnswerAlert(true);
            WaitUntil(() => TopPopup == null, "the loading screen closed");
            Assert.IsType<Classes.Home>(Top);
        }

        [Fact]
        public void FeedbackIsSentAndAnEmptyTextIsRefused()
        {
            using var app = new AppHarness().WithServer().Start();
            OpenMenuItem(4);
            var feedback = Assert.IsType<SendFeedback>(TopPopup);

            // An empty text is not sent; an alert asks for the feedback instead.
            Click(feedback, "Submit");
            WaitUntil(() => TopPopup is AlertPopUp, "the alert for an empty text");
            Assert.Equal("Please enter the feedback first", TopPopup.FindByName<Label>("lblMessage").Text);
            Click(TopPopup, "btnOk");

            var text = "More paneer recipes " + Guid.NewGuid();
            Ui(() => feedback.FindByName<Editor>("FeedBack").Text = text);
            Click(feedback, "Submit");
            WaitUntil(() => TopPopup is AlertPopUp, "the success alert");
            Assert.Equal("Success", TopPopup.FindByName<Label>("lblTitle").Text);
            // The server recorded exactly one message equal to the text; the Guid makes it unique,
            // so earlier messages cannot match.
            Assert.Single(RecipeServerApp.Feedback, m => m == text);

            // Back closes only the top popup.
            Ui(() => app.Activity.OnBackPressed());
            Assert.IsType<SendFeedback>(TopPopup);

            // An error page in reply is a failure, and a slow reply leaves the UI thread free.
            void SubmitTo(string address)
            {
                // The address is read from the environment on each submit, so changing the
                // variable redirects the next one.
                Environment.SetEnvironmentVariable("FEEDBACK_API_URL", address);
                OpenMenuItem(4);
                Ui(() => TopPopup.FindByName<Editor>("FeedBack").Text = text);
                Click(TopPopup, "Submit");
            }
            SubmitTo(Environment.GetEnvironmentVariable("FEEDBACK_API_URL") + "/missing");
            WaitUntil(() => TopPopup is AlertPopUp, "the failure alert");
            Assert.Equal("Something went wrong, please try again after sometime", TopPopup.FindByName<Label>("lblMessage").Text);

            // A listener on a free port takes the connection but never replies, so the submit
            // waits with the loading screen up while the UI thread stays free for the check below.
            var silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            silent.Start();
            SubmitTo("http://" + silent.LocalEndpoint);
            Assert.IsType<LoadScreen>(TopPopup);
            // Stopping the listener drops the connection, and the submit ends in the error alert.
            silent.Stop();
            WaitUntil(() => TopPopup is AlertPopUp, "the error alert");
        }

        [Fact]
        public void UpdatePromptShowsOnlyForAnotherStoreVersion()
        {
            using var app = new AppHarness().Start();

            // A store page that cannot be reached ends the check quietly.
            var log = new StringWriter();
            // Console output is captured during a start with no store page; it must contain no
            // main-thread line, and no popup may open.
            var console = Console.Out;
            Console.SetOut(log);
            // showDate is set back to a past date before each start that is expected to run the
            // update check.
            SetShowDate(app, "01/01/2020");
            app.Start();
            // The sleep gives the background check time to finish, because when no popup appears
            // there is nothing to wait for.
            System.Threading.Thread.Sleep(1500);
            Console.SetOut(console);
            Assert.DoesNotContain("[main thread]", log.ToString());
            Assert.Null(TopPopup);

            app.WithServer();
            SetShowDate(app, "01/01/2020");
            app.Start();
            WaitUntil(() => TopPopup is UpdateAppPopUp, "the update prompt");
            // Later closes the prompt, and after another reset and start it shows again.
            Click(TopPopup, "btnLater");
            WaitUntil(() => TopPopup == null, "the prompt closed");
            SetShowDate(app, "01/01/2020");
            app.Start();
            WaitUntil(() => TopPopup is UpdateAppPopUp, "the update prompt again");
            Ui(() => Xamarin.Essentials.Browser.Opened.Clear());
            Click(TopPopup, "btnUpdate");
            WaitUntil(() => Xamarin.Essentials.Browser.Opened.Count == 1, "the store page");
            Assert.Equal("http://play.google.com/store/apps/details?id=com.pelrotra.recipes", Ui(() => Xamarin.Essentials.Browser.Opened[0]));

            // With the store reporting version 2.1.0 no prompt opens, while the server's default
            // version brings one.
            app.WithServer("--storeVersion=2.1.0");
            SetShowDate(app, "01/01/2020");
            app.Start();
            System.Threading.Thread.Sleep(1500);
            Assert.Null(TopPopup);
        }

        /// <summary>
        /// Writes showDate to every appUpdate row through a connection of its own.
        /// </summary>
        static void SetShowDate(AppHarness app, string date)
        {
            using var db = app.Database();
            db.Execute("UPDATE appUpdate SET showDate = ?", date);
        }
    }
}
