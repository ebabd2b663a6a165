/*
 * Tests the three search pages. Each reacts to the text in searchBar: an empty box or one with
 * fewer than three letters shows SearchDataGrid as a prompt, three letters or more match names
 * without regard to case, and a word with no match shows NoDataGrid with the word quoted.
 * NoMatchClearAndOpen holds the checks that SearchCategoryRecipe and SearchLatestRecipe share.
 */
using System.Linq;
using PelroTra.Controls;
using PelroTra.Views;
using Xamarin.Forms;
using Xunit;
using static PelroTra.Tests.AppHarness;
using static PelroTra.Tests.Screen;
using static PelroTra.Tests.UserActions;

namespace PelroTra.Tests
{
    public class SearchTests
    {
        /// <summary>
        /// Sets the search text on the UI thread, which runs the page's search as typing would.
        /// </summary>
        static void Type(Page page, string text) => Ui(() => page.FindByName<SearchBar>("searchBar").Text = text);
        static bool Shows(Page page, string grid) => Ui(() => page.FindByName<View>(grid).IsVisible);

        [Fact]
        public void SearchCategoryFindsFromThreeLettersInAnyCase()
        {
            using var app = new AppHarness().Start();
            Toolbar(Tab<Category>(0), 0);
            WaitUntil(() => Top is SearchCategory, "the category search");
            var page = Top;
            var stack = page.FindByName<StackLayout>("stackCategory");

            Type(page, "ve");
            // Two letters keep the prompt shown.
            Assert.True(Shows(page, "SearchDataGrid"));
            Type(page, "VEG");
            WaitUntil(() => stack.Children.Count == 2, "two matches");
            // VEG matches both Vegetarian and vegetable, so case is ignored; two results fit on
            // one page, so Next is off.
            Assert.Equal(new[] { "Vegetarian", "vegetable" }, Ui(() => stack.Children.Cast<CategoryControl>().Select(c => c.TitleText).ToArray()));
            Assert.False(Ui(() => page.FindByName<ImageButton>("NextBtn").IsEnabled));
            Type(page, "xyz");
            Assert.True(Shows(page, "NoDataGrid"));
            Assert.Equal("'xyz' की कोई कैटेगरी नहीं है", Ui(() => page.FindByName<Label>("lblNoData").Text));
            // Clearing the box brings back the prompt and hides the results grid.
            Type(page, "");
            Assert.True(Shows(page, "SearchDataGrid"));
            Assert.False(Shows(page, "DataGrid"));

            Type(page, "curry");
            WaitUntil(() => stack.Children.Count == 1, "one match");
            Tap(stack.Children[0]);
            WaitUntil(() => Top is RecipeListPage, "the category's recipes");
            Assert.Equal("Curry", Ui(() => Top.FindByName<Label>("PageTitle").Text));
        }

        [Fact]
        public void SearchCategoryRecipeAndSearchLatestRecipeListMatchesAndOpenThem()
        {
            using var app = new AppHarness().WithServer().Start();
            // Waits for the refresh at start to store post 1043, so both searches run on the
            // refreshed data.
            WaitUntil(() => Models.Global.RecipeList.First().latestPostId == 1043, "the latest refresh");
            var list = Ui(() => new RecipeListPage(1, "Roti"));
            Ui(() => Detail.PushAsync(list));
            Toolbar(list, 0);
            WaitUntil(() => Top is SearchCategoryRecipe, "the category's search");
            var page = Top;
            // Upper-case PARATHA finds five recipes in the Roti category.
            Type(page, "PARATHA");
            WaitUntil(() => Cards(page).Length == 5, "five parathas");
            NoMatchClearAndOpen(page, "pizza", "Missi", "Missi Roti");

            Ui(() => Detail.PopToRootAsync());
            Toolbar(Tab<Latest>(1), 0);
            WaitUntil(() => Top is SearchLatestRecipe, "the latest search");
            page = Top;
            // The Latest search also waits for three letters before it searches.
            Type(page, "pa");
            Assert.True(Shows(page, "SearchDataGrid"));
            Type(page, "pAnEeR");
            WaitUntil(() => Cards(page).Length == 3, "three paneer recipes");
            NoMatchClearAndOpen(page, "xyz", "tikka", "Paneer Tikka");
        }

        /// <summary>
        /// A word without match shows the no-recipe text, a cleared box the prompt, and a word
        /// with one match lists it and opens its recipe.
        /// </summary>
        static void NoMatchClearAndOpen(Page page, string noMatch, string word, string title)
        {
            Type(page, noMatch);
            Assert.Equal("'" + noMatch + "' की कोई रेसिपी नहीं है", Ui(() => page.FindByName<Label>("lblNoData").Text));
            Type(page, "");
            Assert.True(Shows(page, "SearchDataGrid"));
            Type(page, word);
            WaitUntil(() => Cards(page).Length == 1, "one match");
            Tap(Cards(page)[0]);
            WaitUntil(() => Top is RecipePage, "the recipe");
            Assert.Equal(title, Ui(() => Top.FindByName<Label>("RecipeName").Text));
        }
    }
}
