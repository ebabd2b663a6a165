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
    public class ListJobsTests
    {
        static RecipeControl[] Cards(Page page) => Find<StackLayout>(page, "stackRecipe").Children.Cast<RecipeControl>().ToArray();

        [Fact]
        public void CategoryTabPagesAndOpensACategory()
        {
            using var app = new AppHarness().Start();
            var category = Tab<Category>(0);
            var stack = Find<StackLayout>(category, "stackCategory");
            WaitUntil(() => stack.Children.Count == 10, "the first page");

            Click(category, "NextBtn");
            WaitUntil(() => stack.Children.Count == 2, "the second page");
            Assert.Equal(new[] { "Paneer", "Chutney" }, stack.Children.Cast<CategoryControl>().Select(c => c.TitleText));
            Assert.False(Find<ImageButton>(category, "NextBtn").IsEnabled);
            Assert.Equal("2", Find<Label>(category, "lblPageNo").Text);

            Click(category, "BackBtn");
            WaitUntil(() => stack.Children.Count == 10, "the first page again");
            Assert.False(Find<ImageButton>(category, "BackBtn").IsEnabled);

            Tap(stack.Children[1]);
            WaitUntil(() => Top is RecipeListPage, "the recipe list");
            Assert.Equal("Sabzi", Find<Label>(Top, "PageTitle").Text);
        }

        [Fact]
        public void RecipeListPagesTogglesBookmarksAndOpens()
        {
            using var app = new AppHarness().Start();
            var page = Ui(() => new RecipeListPage(1, "Roti"));
            Ui(() => Detail.PushAsync(page));
            WaitUntil(() => Cards(page).Length == 10, "the first page");
            Assert.Equal(Enumerable.Range(1004, 10).Reverse(), Cards(page).Select(c => c.PostID));
            Click(page, "NextBtn");
            WaitUntil(() => Cards(page).Length == 3, "the second page");
            Assert.False(Find<ImageButton>(page, "NextBtn").IsEnabled);
            Click(page, "BackBtn");
            WaitUntil(() => Cards(page).Length == 10, "the first page again");

            var card = Cards(page)[0];
            var icon = Find<Image>(card, "imgBookmark");
            using var db = new SQLiteConnection(Path.Combine(app.DataFolder, Global.DbName));
            Tap(icon);
            Assert.Equal("Bookmark_H.png", File(icon.Source));
            Assert.Equal("Bookmark_H.png", db.ExecuteScalar<string>("SELECT isBookmark FROM PostsByCategory WHERE id = ?", card.ID));
            Assert.Equal(1, db.ExecuteScalar<int>("SELECT COUNT(*) FROM Bookmark WHERE tableName = 'PostsByCategory' AND recipeId = ?", card.ID));
            Tap(icon);
            Assert.Equal("Bookmark.png", File(icon.Source));
            Assert.Equal("Bookmark.png", db.ExecuteScalar<string>("SELECT isBookmark FROM PostsByCategory WHERE id = ?", card.ID));
            Assert.Equal(0, db.ExecuteScalar<int>("SELECT COUNT(*) FROM Bookmark"));

            Toolbar(page, 0);
            WaitUntil(() => Top is SearchCategoryRecipe, "the category's search");
            Ui(() => Detail.PopAsync());
            app.WithServer();
            Tap(card);
            WaitUntil(() => Top is RecipePage, "the recipe page");
        }

        [Fact]
        public void CategoryWithoutPostsShowsItsNoRecipeText()
        {
            using var app = new AppHarness().Start();
            var page = Ui(() => new RecipeListPage(99, "Soup"));
            Assert.True(Find<StackLayout>(page, "NoDataGrid").IsVisible);
            Assert.False(Find<Grid>(page, "DataGrid").IsVisible);
            Assert.Equal("Soup कैटेगरी में कोई रेसिपी नहीं हैं", Find<Label>(page, "lblNoData").Text);
        }

        [Fact]
        public void LatestTabPagesTogglesBookmarksAndOpensSearch()
        {
            using var app = new AppHarness().Start();
            var latest = Tab<Latest>(1);
            WaitUntil(() => Cards(latest).Length == 10, "the first page");
            Assert.Equal(1038, Cards(latest)[0].PostID);
            Click(latest, "NextBtn");
            WaitUntil(() => Cards(latest).Length == 4, "the second page");
            Assert.False(Find<ImageButton>(latest, "NextBtn").IsEnabled);

            var card = Cards(latest)[0];
            var icon = Find<Image>(card, "imgBookmark");
            using var db = new SQLiteConnection(Path.Combine(app.DataFolder, Global.DbName));
            Tap(icon);
            Assert.Equal("Bookmark_H.png", db.ExecuteScalar<string>("SELECT isBookmark FROM LatestPost WHERE id = ?", card.ID));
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
