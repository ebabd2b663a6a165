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
    public class SearchJobsTests
    {
        static void Type(Page page, string text) => Ui(() => Find<SearchBar>(page, "searchBar").Text = text);
        static bool Shows(Page page, string grid) => Ui(() => Find<View>(page, grid).IsVisible);

        [Fact]
        public void SearchCategoryFindsFromThreeLettersInAnyCase()
        {
            using var app = new AppHarness().Start();
            Toolbar(Tab<Category>(0), 0);
            WaitUntil(() => Top is SearchCategory, "the category search");
            var page = Top;
            var stack = Find<StackLayout>(page, "stackCategory");

            Type(page, "ve");
            Assert.True(Shows(page, "SearchDataGrid"));
            Type(page, "VEG");
            WaitUntil(() => stack.Children.Count == 2, "two matches");
            Assert.Equal(new[] { "Vegetarian", "vegetable" }, Ui(() => stack.Children.Cast<CategoryControl>().Select(c => c.TitleText).ToArray()));
            Assert.False(Ui(() => Find<ImageButton>(page, "NextBtn").IsEnabled));
            Type(page, "xyz");
            Assert.True(Shows(page, "NoDataGrid"));
            Assert.Equal("'xyz' की कोई कैटेगरी नहीं है", Ui(() => Find<Label>(page, "lblNoData").Text));
            Type(page, "");
            Assert.True(Shows(page, "SearchDataGrid"));
            Assert.False(Shows(page, "DataGrid"));

            Type(page, "curry");
            WaitUntil(() => stack.Children.Count == 1, "one match");
            Tap(stack.Children[0]);
            WaitUntil(() => Top is RecipeListPage, "the category's recipes");
            Assert.Equal("Curry", Ui(() => Find<Label>(Top, "PageTitle").Text));
        }

        [Fact]
        public void SearchCategoryRecipeAndSearchLatestRecipeListMatchesAndOpenThem()
        {
            using var app = new AppHarness().WithServer().Start();
            WaitUntil(() => Models.Global.RecipeList.First().latestPostId == 1043, "the latest refresh");
            var list = Ui(() => new RecipeListPage(1, "Roti"));
            Ui(() => Detail.PushAsync(list));
            Toolbar(list, 0);
            WaitUntil(() => Top is SearchCategoryRecipe, "the category's search");
            var page = Top;
            var stack = Find<StackLayout>(page, "stackRecipe");
            Type(page, "PARATHA");
            WaitUntil(() => stack.Children.Count == 5, "five parathas");
            Type(page, "pizza");
            Assert.Equal("'pizza' की कोई रेसिपी नहीं है", Ui(() => Find<Label>(page, "lblNoData").Text));
            Type(page, "");
            Assert.True(Shows(page, "SearchDataGrid"));
            Type(page, "Missi");
            WaitUntil(() => stack.Children.Count == 1, "one match");
            Tap(stack.Children[0]);
            WaitUntil(() => Top is RecipePage, "the recipe");
            Assert.Equal("Missi Roti", Ui(() => Find<Label>(Top, "RecipeName").Text));

            Ui(() => Detail.PopToRootAsync());
            Toolbar(Tab<Latest>(1), 0);
            WaitUntil(() => Top is SearchLatestRecipe, "the latest search");
            page = Top;
            stack = Find<StackLayout>(page, "stackRecipe");
            Type(page, "pa");
            Assert.True(Shows(page, "SearchDataGrid"));
            Type(page, "pAnEeR");
            WaitUntil(() => stack.Children.Count == 3, "three paneer recipes");
            Type(page, "xyz");
            Assert.Equal("'xyz' की कोई रेसिपी नहीं है", Ui(() => Find<Label>(page, "lblNoData").Text));
            Type(page, "");
            Assert.True(Shows(page, "SearchDataGrid"));
            Type(page, "tikka");
            WaitUntil(() => stack.Children.Count == 1, "one match");
            Tap(stack.Children[0]);
            WaitUntil(() => Top is RecipePage, "the recipe");
            Assert.Equal("Paneer Tikka", Ui(() => Find<Label>(Top, "RecipeName").Text));
        }
    }
}
