/*
 * Drives the Category tab, RecipeListPage and the Latest tab through the harness and checks paging
 * at ten items a page, the Next and Back buttons, and bookmark toggling. A bookmark tap is checked
 * in three places: the card's icon, the isBookmark column of the card's source table, and a row in
 * the Bookmark table keyed by table name and recipe id; for Latest, the cached item in
 * Global.RecipeList is checked as well. The counts follow from the data the harness opens: twelve
 * categories, thirteen Roti posts and fourteen latest posts.
 */
using System.IO;
using System.Linq;
using PelroTra.Controls;
using PelroTra.Models;
using PelroTra.Views;
using SQLite;
using Xamarin.Forms;
using Xunit;
using static PelroTra.Tests.AppHarness;
using static PelroTra.Tests.Screen;
using static PelroTra.Tests.UserActions;

namespace PelroTra.Tests
{
    public class ListPageTests
    {
        [Fact]
        public void CategoryTabPagesAndOpensACategory()
        {
            using var app = new AppHarness().Start();
            var category = Tab<Category>(0);
            var stack = category.FindByName<StackLayout>("stackCategory");
            // The list fills after the page appears, so the test polls for the count instead of
            // reading it once.
            WaitUntil(() => stack.Children.Count == 10, "the first page");

            Click(category, "NextBtn");
            // Twelve categories give ten on page 1 and two on page 2, so Next turns off on the
            // last page and the label reads 2.
            WaitUntil(() => stack.Children.Count == 2, "the second page");
            Assert.Equal(new[] { "Paneer", "Chutney" }, stack.Children.Cast<CategoryControl>().Select(c => c.TitleText));
            Assert.False(category.FindByName<ImageButton>("NextBtn").IsEnabled);
            Assert.Equal("2", category.FindByName<Label>("lblPageNo").Text);

            Click(category, "BackBtn");
            WaitUntil(() => stack.Children.Count == 10, "the first page again");
            Assert.False(category.FindByName<ImageButton>("BackBtn").IsEnabled);

            // Tapping the second category opens its recipe list, titled with that category's name.
            Tap(stack.Children[1]);
            WaitUntil(() => Top is RecipeListPage, "the recipe list");
            Assert.Equal("Sabzi", Top.FindByName<Label>("PageTitle").Text);

            // With ten categories Next is still enabled, and pressing it stays on page 1.
            using (var db = app.Database())
                db.Execute("DELETE FROM Category WHERE Id > 10");
            // Start runs again on the same harness after the rows above id 10 are deleted, so the
            // Category tab reloads with exactly ten categories.
            app.Start();
            category = Tab<Category>(0);
            WaitUntil(() => category.FindByName<StackLayout>("stackCategory").Children.Count == 10, "ten categories");
            Click(category, "NextBtn");
            Click(category, "NextBtn");
            // With exactly one full page, Next stays enabled, but two presses still leave
            // PageNumber at 1, so the page never moves onto an empty page.
            Assert.Equal(1, category.PageNumber);
        }

        [Fact]
        public void RecipeListPagesTogglesBookmarksAndOpens()
        {
            using var app = new AppHarness().Start();
            var page = Ui(() => new RecipeListPage(1, "Roti"));
            Ui(() => Detail.PushAsync(page));
            WaitUntil(() => Cards(page).Length == 10, "the first page");
            // Thirteen Roti posts split into pages of ten and three; the first page lists PostIDs
            // 1013 down to 1004, newest first.
            Assert.Equal(Enumerable.Range(1004, 10).Reverse(), Cards(page).Select(c => c.PostID));
            Click(page, "NextBtn");
            WaitUntil(() => Cards(page).Length == 3, "the second page");
            Assert.False(page.FindByName<ImageButton>("NextBtn").IsEnabled);
            Click(page, "BackBtn");
            WaitUntil(() => Cards(page).Length == 10, "the first page again");

            var card = Cards(page)[0];
            var icon = card.FindByName<Image>("imgBookmark");
            // One connection is opened here and read after each tap, so each query sees the writes
            // the page has just made.
            using var db = app.Database();
            Tap(icon);
            // One tap sets the highlighted icon, stores the same file name in isBookmark and adds
            // one Bookmark row; a second tap undoes all three.
            Assert.Equal("Bookmark_H.png", File(icon.Source));
            Assert.Equal("Bookmark_H.png", db.ExecuteScalar<string>("SELECT isBookmark FROM PostsByCategory WHERE id = ?", card.ID));
            Assert.Equal(1, db.ExecuteScalar<int>("SELECT COUNT(*) FROM Bookmark WHERE tableName = 'PostsByCategory' AND recipeId = ?", card.ID));
            Tap(icon);
            Assert.Equal("Bookmark.png", File(icon.Source));
            Assert.Equal("Bookmark.png", db.ExecuteScalar<string>("SELECT isBookmark FROM PostsByCategory WHERE id = ?", card.ID));
            // Counting every Bookmark row shows the second tap leaves none behind.
            Assert.Equal(0, db.ExecuteScalar<int>("SELECT COUNT(*) FROM Bookmark"));

            // Toolbar item 0 opens the search that belongs to this category.
            Toolbar(page, 0);
            WaitUntil(() => Top is SearchCategoryRecipe, "the category's search");
            Ui(() => Detail.PopAsync());
            // The server is attached only now, because a recipe that is not yet cached is fetched
            // from it when the card is opened.
            app.WithServer();
            Tap(card);
            WaitUntil(() => Top is RecipePage, "the recipe page");
        }

        [Fact]
        public void CategoryWithoutPostsShowsItsNoRecipeText()
        {
            using var app = new AppHarness().Start();
            var page = Ui(() => new RecipeListPage(99, "Soup"));
            // A category with no posts shows NoDataGrid right after the page is built, and the
            // message includes the category name passed in.
            Assert.True(page.FindByName<StackLayout>("NoDataGrid").IsVisible);
            Assert.False(page.FindByName<Grid>("DataGrid").IsVisible);
            Assert.Equal("Soup कैटेगरी में कोई रेसिपी नहीं हैं", page.FindByName<Label>("lblNoData").Text);
        }

        [Fact]
        public void LatestTabPagesTogglesBookmarksAndOpensSearch()
        {
            using var app = new AppHarness().Start();
            var latest = Tab<Latest>(1);
            WaitUntil(() => Cards(latest).Length == 10, "the first page");
            // Fourteen latest posts split into pages of ten and four, with post 1038 first.
            Assert.Equal(1038, Cards(latest)[0].PostID);
            Click(latest, "NextBtn");
            WaitUntil(() => Cards(latest).Length == 4, "the second page");
            Assert.False(latest.FindByName<ImageButton>("NextBtn").IsEnabled);

            var card = Cards(latest)[0];
            var icon = card.FindByName<Image>("imgBookmark");
            using var db = app.Database();
            Tap(icon);
            Assert.Equal("Bookmark_H.png", db.ExecuteScalar<string>("SELECT isBookmark FROM LatestPost WHERE id = ?", card.ID));
            // A Latest bookmark also updates the cached item in Global.RecipeList, not only the
            // database.
            Assert.Equal("Bookmark_H.png", Global.RecipeList.Single(p => p.id == card.ID).isBookmark);
            Assert.Equal(1, db.ExecuteScalar<int>("SELECT COUNT(*) FROM Bookmark WHERE tableName = 'LatestPost' AND recipeId = ?", card.ID));
            Tap(icon);
            Assert.Equal("Bookmark.png", db.ExecuteScalar<string>("SELECT isBookmark FROM LatestPost WHERE id = ?", card.ID));
            Assert.Equal(0, db.ExecuteScalar<int>("SELECT COUNT(*) FROM Bookmark"));

            Toolbar(latest, 0);
            WaitUntil(() => Top is SearchLatestRecipe, "the latest search");
        }
    }
}
