// Stand-in for Xamarin.Essentials (NuGet's package has no working code for net10.0). Browser,
// Launcher and Share print what they were asked and keep it; Connectivity reports this
// machine's network; AppInfo reads the app's AndroidManifest.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Android.App.Activity CurrentActivity { get; private set; }
        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle) => CurrentActivity = activity;
        /// <summary>
        /// The result is ignored here. Xamarin.Essentials hands it on to its pending permission
        /// requests.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
    }

    public static class AppInfo
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        static XElement Manifest => XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root;

        public static string PackageName => (string)Manifest.Attribute("package");
        public static string VersionString => (string)Manifest.Attribute(AndroidNs + "versionName");
    }

    public enum NetworkAccess { Unknown = 0, None = 1, Local = 2, ConstrainedInternet = 3, Internet = 4 }
    public enum ConnectionProfile { Unknown = 0, Bluetooth = 1, Cellular = 2, Ethernet = 3, WiFi = 4 }

    public static class Connectivity
    {
        static IEnumerable<NetworkInterface> Up => NetworkInterface.GetAllNetworkInterfaces()
            .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);

        /// <summary>
        /// This reports Internet whenever any non-loopback interface is up, with no check that the
        /// internet can be reached. Local and ConstrainedInternet never come back, though
        /// Xamarin.Essentials can report them.
        /// </summary>
        public static NetworkAccess NetworkAccess => Up.Any() ? NetworkAccess.Internet : NetworkAccess.None;

        /// <summary>
        /// Every up interface that is not Wi-Fi counts as Ethernet, so Cellular and Bluetooth never
        /// appear.
        /// </summary>
        public static IEnumerable<ConnectionProfile> ConnectionProfiles => Up
            .Select(n => n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ? ConnectionProfile.WiFi : ConnectionProfile.Ethernet)
            .Distinct().ToList();
    }

    public enum BrowserLaunchMode { SystemPreferred = 0, External = 1 }

    /// <summary>
    /// Keeps every address opened through Browser or Launcher, in order.
    /// </summary>
    public static class Browser
    {
        public static readonly List<string> Opened = new List<string>();

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            lock (Opened)
                Opened.Add(uri);
            Console.WriteLine("[browser] " + uri);
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri) => Browser.OpenAsync(uri.ToString(), BrowserLaunchMode.External);
    }

    public class ShareTextRequest
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Uri { get; set; }
    }

    public static class Share
    {
        public static readonly List<ShareTextRequest> Requests = new List<ShareTextRequest>();

        public static Task RequestAsync(ShareTextRequest request)
        {
            lock (Requests)
                Requests.Add(request);
            Console.WriteLine("[share] " + request.Title + ": " + request.Text + request.Uri);
            return Task.CompletedTask;
        }
    }
}
