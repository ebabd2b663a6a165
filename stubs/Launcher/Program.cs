// Stand-in for Android starting the app: makes sure the app's data folder exists, finds the
// activity marked MainLauncher in the app assembly, creates it and runs OnCreate(null), OnStart
// and OnResume on the main thread. Toasts and alerts print as they come; then the text of the
// screen now shown is printed, and again for each line read ("back" presses Android's back key
// first, "ok" or "cancel" answers an alert), until standard input ends.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Activity = Android.App.Activity;
using ActivityAttribute = Android.App.ActivityAttribute;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

// Android gives every app its data folder; .NET answers "" for it while ~/Documents is missing.
Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);

var activityType = Assembly.Load("PelroTra").GetTypes()
    .Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
var activity = MainThread.Invoke(() => (Activity)Activator.CreateInstance(activityType));
foreach (var (step, stepArgs) in new[] { ("OnCreate", new object[] { null }), ("OnStart", null), ("OnResume", null) })
    MainThread.Invoke(() => typeof(Activity).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(activity, stepArgs));

Thread.Sleep(3000);
MainThread.Invoke(PrintScreen);
string line;
while ((line = Console.ReadLine()) != null)
{
    // "back" is Android's back key, "ok" and "cancel" answer the oldest open alert; any other
    // line only prints the screen again.
    if (line.Trim() == "back")
        MainThread.Invoke(activity.OnBackPressed);
    else if ((line.Trim() == "ok" || line.Trim() == "cancel") && Forms.OpenAlerts.Count > 0)
        Forms.AnswerAlert(line.Trim() == "ok");
    Thread.Sleep(500);
    MainThread.Invoke(PrintScreen);
}

static void PrintScreen()
{
    Page page = Application.Current.MainPage;
    while (true)
    {
        if (page is MasterDetailPage master) page = master.Detail;
        else if (page is NavigationPage navigation) page = navigation.CurrentPage;
        else if (page is TabbedPage tabs) page = tabs.CurrentPage;
        else break;
    }
    // The app may leave MainPage unset (its start failed); its popups still show.
    Console.WriteLine("== screen: " + (page?.GetType().Name ?? "no main page"));
    if (page != null)
        PrintTexts(page);
    var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
    if (popup != null)
    {
        Console.WriteLine("== popup: " + popup.GetType().Name);
        PrintTexts(popup);
    }
}

static void PrintTexts(Element element)
{
    if (element is Label label && !string.IsNullOrEmpty(label.Text) && (label.Parent as VisualElement)?.IsVisible != false)
        Console.WriteLine("  " + label.Text);
    if (element is VisualElement visual && !visual.IsVisible)
        return;
    foreach (var child in ((IElementController)element).LogicalChildren)
        PrintTexts(child);
}
