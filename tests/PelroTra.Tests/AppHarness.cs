using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using PelroTra.Droid;
using PelroTra.Models;
using Rg.Plugins.Popup.Services;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Activity = Android.App.Activity;

namespace PelroTra.Tests
{
    /// <summary>
    /// Starts the app as the launcher does, on a data folder of its own, and reads its screens.
    /// </summary>
    public sealed class AppHarness : IDisposable
    {
        /// <summary>
        /// A new, uniquely named folder under the system temp folder for each harness, so tests
        /// don't share a database file.
        /// </summary>
        public string DataFolder { get; } = Directory.CreateTempSubdirectory("pelrotra-").FullName;
        public MainActivity Activity { get; private set; }
        WebApplication _server;

        /// <summary>
        /// Without a server the app's addresses point at a closed port on this machine.
        /// </summary>
        public const string ClosedPort = "http://127.0.0.1:9";

        public AppHarness()
        {
            // The constructor points the settings at the closed port, so a test that never calls
            // WithServer gets failed connections instead of an earlier test's server.
            PointSettingsAt(ClosedPort);
        }

        public static void PointSettingsAt(string address)
        {
            // These are process-wide environment variables, so they hold for every harness in the
            // process until they are set again.
            foreach (var name in new[] { "RECIPES_API_URL", "FEEDBACK_API_URL", "STORE_URL" })
                Environment.SetEnvironmentVariable(name, address);
        }

        /// <summary>
        /// Opens the file that Start assigns to Global.DbAndroidPath. Each call opens a new
        /// connection, which the caller must dispose.
        /// </summary>
        public SQLiteConnection Database() => new SQLiteConnection(Path.Combine(DataFolder, Global.DbName));

        /// <summary>
        /// Starts the server stand-in on a free loopback port and points the settings at it.
        /// </summary>
        public AppHarness WithServer(params string[] args)
        {
            // A second call stops the earlier server first, so each harness runs at most one
            // server.
            _server?.StopAsync().Wait();
            _server = RecipeServer.RecipeServerApp.Create(args.Append("--urls=http://127.0.0.1:0").ToArray());
            _server.StartAsync().Wait();
            PointSettingsAt(_server.Urls.First());
            return this;
        }

        public AppHarness Start()
        {
            Ui(() =>
            {
                // Toasts, alerts and popups live in static lists shared by every harness, so each
                // start clears what an earlier test left.
                lock (Android.Widget.Toast.Shown) Android.Widget.Toast.Shown.Clear();
                lock (Forms.OpenAlerts) Forms.OpenAlerts.Clear();
                // PopupStack returns a copy, so it is read again after each pop. The Count check
                // keeps PopAsync from throwing on an empty stack.
                while (PopupNavigation.Instance.PopupStack.Count > 0)
                    PopupNavigation.Instance.PopAsync().Wait();
                // This is set before the activity exists and before its OnCreate runs.
                Global.DbAndroidPath = Path.Combine(DataFolder, Global.DbName);
                // Creating the activity also makes it Application.Context, since the Activity
                // constructor sets that.
                Activity = (MainActivity)Activator.CreateInstance(typeof(MainActivity));
                // The lifecycle steps run in Android's order, and null stands for no saved state.
                Call("OnCreate", new object[] { null });
                Call("OnStart");
                Call("OnResume");
            });
            return this;
        }

        /// <summary>
        /// The method is looked up as a non-public instance method on the base Activity. Invoking
        /// it still dispatches to MainActivity's override of the protected virtual.
        /// </summary>
        public void Call(string step, object[] args = null) =>
            Ui(() => typeof(Activity).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Activity, args));

        /// <summary>
        /// Runs on the app's main thread, where Android runs every call on the UI.
        /// </summary>
        public static T Ui<T>(Func<T> function) => MainThread.Invoke(function);
        public static void Ui(Action action) => MainThread.Invoke(action);

        public static void WaitUntil(Func<bool> condition, string what)
        {
            // Each check runs on the main thread, 50 ms apart. After 15 seconds a TimeoutException
            // naming what was awaited ends the test instead of letting it hang.
            var end = DateTime.Now.AddSeconds(15);
            while (!Ui(condition))
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("Waited in vain for " + what);
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// These accessors cast without checks, so they throw unless the app has reached its side
        /// bar, with a NavigationPage as detail whose root page is Home.
        /// </summary>
        public static Views.SideBar SideBar => (Views.SideBar)Application.Current.MainPage;
        public static NavigationPage Detail => (NavigationPage)SideBar.Detail;
        public static Classes.Home Home => (Classes.Home)Detail.RootPage;
        /// <summary>
        /// Each tab of Home is a NavigationPage. The index picks the tab, and CurrentPage gives the
        /// page now shown in it; for example, Tab&lt;Page&gt;(0) is the first tab's page.
        /// </summary>
        public static T Tab<T>(int index) where T : Page => (T)((NavigationPage)Home.Children[index]).CurrentPage;
        public static Page Top => Detail.CurrentPage;
        public static Rg.Plugins.Popup.Pages.PopupPage TopPopup => PopupNavigation.Instance.PopupStack.LastOrDefault();
        /// <summary>
        /// Copies the list under the same lock that Toast.Show takes, so a toast shown during the
        /// read can't break the copy.
        /// </summary>
        public static string[] Toasts { get { lock (Android.Widget.Toast.Shown) return Android.Widget.Toast.Shown.ToArray(); } }

        public void Dispose()
        {
            _server?.StopAsync().Wait();
        }
    }
}

namespace PelroTra.Tests
{
    /// <summary>
    /// Drives the app the way a user does: taps through the views' own gesture recognizers.
    /// </summary>
    public static class UserActions
    {
        public static void Tap(View view) => AppHarness.Ui(() =>
        {
            // A ContentView with no recognizers of its own passes the tap to its content. Any
            // other view is tapped itself.
            var target = view is ContentView content && content.GestureRecognizers.Count == 0 ? content.Content : view;
            // ToList copies the recognizers first, so a handler that changes them doesn't break
            // the loop.
            foreach (var tap in target.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                tap.SendTapped(target);
        });

        public static void Click(Page page, string name) => AppHarness.Ui(() =>
        {
            // A name that is not a Button is taken as an ImageButton, so a name that matches
            // neither throws.
            if (page.FindByName(name) is Button button)
                button.SendClicked();
            else
                page.FindByName<ImageButton>(name).SendClicked();
        });

        public static void OpenMenuItem(int id) => AppHarness.Ui(() =>
        {
            var list = AppHarness.SideBar.Master.FindByName<ListView>("navigationDrawerList");
            // The row is found by the menu item's id, not its position; if id 3 sits at index 1,
            // row 1 is tapped. FindIndex gives -1 for an id that is not in the list.
            var index = list.ItemsSource.Cast<Models.MasterPageItem>().ToList().FindIndex(i => i.id == id);
            list.NotifyRowTapped(index, null);
        });
    }
}

namespace PelroTra.Tests
{
    public static class Screen
    {
        /// <summary>
        /// Walks depth-first over logical children, parent before children, and includes hidden
        /// elements. It runs lazily, on whichever thread enumerates it.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<T> All<T>(Element element) where T : Element
        {
            if (element is T found)
                yield return found;
            foreach (var child in ((IElementController)element).LogicalChildren)
                foreach (var inner in All<T>(child))
                    yield return inner;
        }

        /// <summary>
        /// Gives null for any source that is not a file image, such as a URI image.
        /// </summary>
        public static string File(ImageSource source) => (source as FileImageSource)?.File;

        /// <summary>
        /// Every child of stackRecipe must be a RecipeControl; any other child makes Cast throw.
        /// </summary>
        public static PelroTra.Controls.RecipeControl[] Cards(Page page) =>
            AppHarness.Ui(() => page.FindByName<StackLayout>("stackRecipe").Children.Cast<PelroTra.Controls.RecipeControl>().ToArray());

        /// <summary>
        /// Activate runs the toolbar item's command and Clicked handlers.
        /// </summary>
        public static void Toolbar(Page page, int index) => AppHarness.Ui(() => ((IMenuItemController)page.ToolbarItems[index]).Activate());
    }
}
