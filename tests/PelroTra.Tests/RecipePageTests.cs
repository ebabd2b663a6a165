/*
 * Opens recipes from the Latest tab against the test server and checks the rewritten article HTML
 * in the dataWeb view, the info popup with its video link and bookmark button, and the Bookmark
 * page. Bookmarks are checked in the LatestPost and Post tables, the Bookmark table and
 * Global.RecipeList, so the popup, the list cards and the Bookmark page must agree. The last test
 * shows that bookmarks are kept apart by table name, so the same id in two tables gives two
 * entries.
 */
using System.IO;
using System.Linq;
using Android.Gms.Ads;
using PelroTra.Controls;
using PelroTra.Models;
using PelroTra.Views;
using SQLite;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static PelroTra.Tests.AppHarness;
using static PelroTra.Tests.Screen;
using static PelroTra.Tests.UserActions;

namespace PelroTra.Tests
{
    public class RecipePageTests
    {
        /// <summary>
        /// Waits for the first page of Latest, taps the card with that post id and returns the page
        /// pushed on top; only posts on Latest's first page can be opened this way.
        /// </summary>
        static RecipePage OpenLatest(int postId)
        {
            var latest = Tab<Latest>(1);
            WaitUntil(() => Cards(latest).Length == 10, "the latest recipes");
            Tap(Cards(latest).Single(c => c.PostID == postId));
            WaitUntil(() => Top is RecipePage, "the recipe page");
            return (RecipePage)Top;
        }

        /// <summary>
        /// The article is loaded as an HtmlWebViewSource, so the rewritten markup can be read back
        /// as a string.
        /// </summary>
        static string Html(RecipePage page) => Ui(() => ((HtmlWebViewSource)page.FindByName<WebView>("dataWeb").Source).Html);

        [Fact]
        public void RecipePageRewritesTheArticleAndOpensInfo()
        {
            using var app = new AppHarness().WithServer().Start();
            var page = OpenLatest(1038);
            // The article's image tag is rewritten with a fixed size and an absolute image
            // address.
            Assert.Contains("<img height=\"200\" width=\"300\" align:center  src=\"https://pelrotra.com/images/aam-ka-achar-step.jpg\"", Html(page));
            Ui(() => Detail.PopAsync());

            page = OpenLatest(1037);
            // The video embed becomes a fixed-size iframe built from the post's video id.
            Assert.Contains("<iframe width=\"300\" height=\"200\" src=\"https://www.youtube.com/embed/vid1037\"", Html(page));
            // The interstitial counter is read before the click, so the wait below needs a new
            // showing and not an earlier one.
            var shown = InterstitialAd.ShownCount;
            Click(page, "iBtn");
            WaitUntil(() => TopPopup is InfoPage, "the info popup");
            WaitUntil(() => InterstitialAd.ShownCount > shown, "an interstitial");
        }

        [Fact]
        public void InfoPageWatchesTheVideoAndTogglesTheBookmarkEverywhere()
        {
            using var app = new AppHarness().WithServer().Start();
            var page = OpenLatest(1037);
            var card = Cards(Tab<Latest>(1)).Single(c => c.PostID == 1037);
            Click(page, "iBtn");
            WaitUntil(() => TopPopup is InfoPage, "the info popup");
            // The watch image is found by its icon file, because it has no name to look it up by.
            var watch = Ui(() => All<Image>(TopPopup).First(i => File(i.Source) == "WatchRecipe.png"));
            Tap(watch);
            // Tapping it opens the watch address built from the same video id as the embed.
            WaitUntil(() => Browser.Opened.Contains("https://www.youtube.com/watch?v=vid1037"), "the video");
            // Back closes only the popup and leaves the recipe page on top.
            Ui(() => app.Activity.OnBackPressed());
            WaitUntil(() => TopPopup == null, "back closing the popup");

            using var db = app.Database();
            // Two rounds: the first adds the bookmark while the add icon shows, giving flag
            // Bookmark_H.png and one row; the second removes it while the highlighted icon shows.
            // Each tap also closes the popup.
            foreach (var (icon, flag, rows) in new[] { ("AddBookmark.png", "Bookmark_H.png", 1), ("AddBookmark_H.png", "Bookmark.png", 0) })
            {
                Click(page, "iBtn");
                WaitUntil(() => TopPopup is InfoPage, "the info popup");
                var bookmark = TopPopup.FindByName<Image>("BookmarkBtn");
                Assert.Equal(icon, Ui(() => File(bookmark.Source)));
                Tap(bookmark);
                WaitUntil(() => TopPopup == null, "the popup closed");
                Assert.Equal(flag, db.ExecuteScalar<string>("SELECT isBookmark FROM LatestPost WHERE id = ?", card.ID));
                // The cached recipe in Post carries the same flag, keyed by source table and post
                // id.
                Assert.Equal(flag, db.ExecuteScalar<string>("SELECT isBookmark FROM Post WHERE tableName = 'LatestPost' AND postId = ?", card.ID));
                Assert.Equal(flag, Global.RecipeList.Single(p => p.id == card.ID).isBookmark);
                Assert.Equal(rows, db.ExecuteScalar<int>("SELECT COUNT(*) FROM Bookmark WHERE tableName = 'LatestPost' AND recipeId = ?", card.ID));
            }
        }

        [Fact]
        public void BookmarksPageListsRemovesAndOpens()
        {
            using var app = new AppHarness().WithServer().Start();
            var latest = Tab<Latest>(1);
            WaitUntil(() => Cards(latest).Length == 10, "the latest recipes");
            // All ten latest cards plus one curry are bookmarked, giving eleven bookmarks, so the
            // Bookmark page needs a second page.
            foreach (var card in Cards(latest))
                Tap(card.FindByName<Image>("imgBookmark"));
            var list = Ui(() => new RecipeListPage(6, "Curry"));
            WaitUntil(() => Cards(list).Length == 3, "the curries");
            Tap(Cards(list)[0].FindByName<Image>("imgBookmark"));

            OpenMenuItem(2);
            WaitUntil(() => Top is Bookmark, "the bookmarks");
            var page = Top;
            WaitUntil(() => Cards(page).Length == 10, "ten bookmarks");
            Click(page, "NextBtn");
            WaitUntil(() => Cards(page).Length == 1, "the eleventh bookmark");
            // The curry, bookmarked last, is alone on page 2.
            Assert.Equal("Rajma", Cards(page)[0].TitleText);
            Tap(Cards(page)[0]);
            WaitUntil(() => Top is RecipePage, "the curry");
            Assert.Equal("Rajma", Ui(() => Top.FindByName<Label>("RecipeName").Text));
            Ui(() => Detail.PopAsync());

            // Removing the only card on page 2 sends the list back to page 1 with ten cards.
            Tap(Cards(page)[0].FindByName<Image>("imgBookmark"));
            WaitUntil(() => Cards(page).Length == 10 && Cards(page).All(c => c.TitleText != "Rajma"), "the page without it");
            Assert.Equal("1", Ui(() => page.FindByName<Label>("lblPageNo").Text));
            // With the harness disposed and the settings at a closed port, opening a latest recipe
            // that was never opened raises the network alert; answering it closes the loading
            // screen and leaves the Bookmark page on top.
            app.Dispose();
            PointSettingsAt(ClosedPort);
            Tap(Cards(page)[0]);
            WaitUntil(() => Forms.OpenAlerts.Count == 1, "the network alert");
            Assert.Equal("Network Error", Ui(() => Forms.OpenAlerts[0].Title));
            Forms.AnswerAlert(true);
            WaitUntil(() => TopPopup == null, "the loading screen closed");
            Assert.Same(page, Top);

            // After WithServer, the same card opens normally.
            app.WithServer();
            Tap(Cards(page)[0]);
            WaitUntil(() => Top is RecipePage, "a latest recipe");
            Ui(() => Detail.PopAsync());

            // Removes bookmarks one at a time until the list is empty; the loop also stops once
            // DataGrid is hidden, which happens on the last removal.
            while (Cards(page).Length > 0 && Ui(() => page.FindByName<Grid>("DataGrid").IsVisible))
            {
                var count = Cards(page).Length;
                Tap(Cards(page)[0].FindByName<Image>("imgBookmark"));
                // A tap either shortens the list or, on the last bookmark, hides DataGrid, so the
                // wait accepts both.
                WaitUntil(() => Cards(page).Length < count || !page.FindByName<Grid>("DataGrid").IsVisible, "one bookmark fewer");
            }
            Assert.True(Ui(() => page.FindByName<StackLayout>("NoDataGrid").IsVisible));
        }

        [Fact]
        public void BookmarksOfBothTablesWithOneIdStayApart()
        {
            using var app = new AppHarness().Start();
            var latest = Tab<Latest>(1);
            WaitUntil(() => Cards(latest).Length == 10, "the latest recipes");
            // Id 14 exists in both LatestPost and the Sabzi category's posts as different recipes,
            // and both are bookmarked.
            Tap(Cards(latest).Single(c => c.ID == 14).FindByName<Image>("imgBookmark"));
            var list = Ui(() => new RecipeListPage(2, "Sabzi"));
            WaitUntil(() => Cards(list).Length == 3, "the sabzis");
            Tap(Cards(list).Single(c => c.ID == 14).FindByName<Image>("imgBookmark"));

            OpenMenuItem(2);
            WaitUntil(() => Top is Bookmark, "the bookmarks");
            var page = Top;
            WaitUntil(() => Cards(page).Length == 2, "both bookmarks");
            // Removing the Sabzi recipe from the Bookmark page leaves the Latest one listed and
            // its flag in LatestPost set.
            Tap(Cards(page).Single(c => c.TitleText == "Aloo Gobhi").FindByName<Image>("imgBookmark"));
            WaitUntil(() => Cards(page).Length == 1, "one bookmark left");
            Assert.Equal("Aam Ka Achar", Cards(page)[0].TitleText);
            using var db = app.Database();
            Assert.Equal("Bookmark_H.png", db.ExecuteScalar<string>("SELECT isBookmark FROM LatestPost WHERE id = 14"));
        }
    }
}
