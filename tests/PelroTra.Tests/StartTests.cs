/*
 * Starts the app through a test harness and checks the first screen, the registered renderers and
 * the seeded SQLite database, then starts it again on the same harness to show the stored data
 * carries over.
 */
using System.IO;
using System.Linq;
using PelroTra.Controls;
using PelroTra.Views;
using SQLite;
using Xamarin.Forms;
using Xunit;
using static PelroTra.Tests.AppHarness;

namespace PelroTra.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartCopiesTheSeedAndASecondStartKeepsIt()
        {
            using var app = new AppHarness().Start();

            var category = Tab<Category>(0);
            var stack = category.FindByName<StackLayout>("stackCategory");
            // Waits for ten category controls to appear, then checks their titles in display
            // order.
            WaitUntil(() => stack.Children.Count == 10, "the first page of categories");
            Assert.Equal(new[] { "Roti", "Sabzi", "Vegetarian", "IceCream", "vegetable", "Curry", "Sweets", "Rice", "Baking", "Namkeen" },
                Ui(() => stack.Children.Cast<CategoryControl>().Select(c => c.TitleText).ToArray()));
            Assert.Contains("Welcome to Pelrotra Recipes", Toasts);
            Assert.IsType<Latest>(Tab<Page>(1));
            Assert.Equal(typeof(Droid.AdBanner_Droid1), Xamarin.Forms.Internals.Registrar.Registered.GetHandlerType(typeof(Classes.AdBanner1)));
            Assert.Equal(typeof(Droid.CustomSearchBarRenderer), Xamarin.Forms.Internals.Registrar.Registered.GetHandlerType(typeof(SearchBar)));

            // After one start the database holds version 1 and a single applike row with likeCount
            // 1, plus today's date as showDate.
            using (var db = app.Database())
            {
                Assert.Equal(1, db.ExecuteScalar<int>("SELECT version FROM version"));
                Assert.Equal(1, db.ExecuteScalar<int>("SELECT COUNT(*) FROM applike"));
                Assert.Equal(1, db.ExecuteScalar<int>("SELECT likeCount FROM applike"));
                Assert.Equal(System.DateTime.Now.ToString("dd/MM/yyyy"), db.ExecuteScalar<string>("SELECT showDate FROM appUpdate"));
            }

            // The likeCount rising from 1 to 2 shows the second start reused the existing database
            // rather than copying the seed again, which would reset it to 1.
            app.Start();
            using (var db = app.Database())
                Assert.Equal(2, db.ExecuteScalar<int>("SELECT likeCount FROM applike"));
        }
    }
}
