/*
 * Holds app-wide static state and helpers that pages share: cached category and post lists, the
 * SQLite file location, the load screen reference and the bookmark. GetImagePath rewrites an image
 * URL on the recipe site to its thumbnail or small variant, and leaves gifs and unknown folders as
 * given. GetAndroidStoreAppVersion downloads this package's store page, pulls a version number out
 * of the HTML and shows an update popup when it differs from the installed version. UpgradeDB
 * reads the stored schema version through the ISQLite dependency service. When that version is 0
 * it runs DBUpgrader.Upg0To1, which records version 1 and then creates and seeds the like and
 * update tables.
 */
using PelroTra.Views;
using PelroTra.Views.PopUps;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Net;
using System.Net.Http;

namespace PelroTra.Models
{
    public static class Global
    {
        public const int DATABASE_VERSION = 1;
        public static bool Scrolling = true;
        public static bool IsDataExist = false;
        public static int TotalCat;
        public static LoadScreen LoadForm; 

        public static List<GetCategoryModel> CategoryList;
        public static List<GetLatestPostModel> RecipeList;
        public static List<PostsByCategoryModel> PostsByCategoryList;
        public static string LatestName = "LatestPost";
        public static string PostByCatName = "PostsByCategory";

        public static string DbName = "PelroTra3.sqlite";
        /// <summary>
        /// Static field initializers run in textual order, so PersonalPath is set before
        /// DbAndroidPath below combines it with DbName into the full database file path.
        /// </summary>
        public static string PersonalPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
        public static string DbAndroidPath = Path.Combine(PersonalPath, DbName);

        public static Bookmark Bookmark;

        #region Extension Method
        /// <summary>
        /// Returns the text between the first occurrence of first and the next occurrence of second
        /// after it, or "" if either is missing. The Contains checks ensure each Split has a part
        /// at the index read. Example: "a[x]b" with "[" and "]" splits to "a" and "x]b", then "x]b"
        /// splits to "x".
        /// </summary>
        static public string GetStringBetween(this string token, string first, string second)
        {
            if (!token.Contains(first)) return ""; string afterFirst = token.Split(new string[] { first }, StringSplitOptions.None)[1];
            if (!afterFirst.Contains(second)) return ""; string beforeSecond = afterFirst.Split(new string[] { second }, StringSplitOptions.None)[0]; return beforeSecond;
        }
        #endregion
        #region PageSetting
        public static string GetImagePath(string url)
        {
            string imagePath = null;
            string fileName = Path.GetFileName(url);
            // A gif is returned unchanged, even when it sits in one of the known folders.
            if (Path.GetExtension(url) == ".gif")
            {
                imagePath = url;
            }
            else
            {
                // This one file maps to a thumbnail whose name differs from the original, which
                // the file-name rules below could not produce.
                if(url == "http://recipesite.example/images/rasaj-kadhi-1.jpg")
                {
                    imagePath = "https://recipesite.example/imgpst/featured/thumb/rasajh-thumbnail.jpg";
                }
                else
                {
                    // new Uri throws on a relative or malformed string, and nothing here catches
                    // it.
                    var uri = new Uri(url);
                    var p = uri.OriginalString;
                    var path = p.Substring(0, p.LastIndexOf("/"));
                    if (path == "https://recipesite.example/imgpst/featured" || path == "http://recipesite.example/imgpst/featured")
                    {
                        imagePath = "https://recipesite.example/imgpst/featured/thumb/" + fileName;
                    }
                    else if (path == "https://recipesite.example/imgpst/featured/thumb" || path == "http://recipesite.example/imgpst/featured/thumb")
                    {
                        // A URL that already points at the thumb or small folder maps to itself,
                        // except that http becomes https.
                        imagePath = "https://recipesite.example/imgpst/featured/thumb/" + fileName;
                    }
                    else if (path == "https://recipesite.example/files" || path == "http://recipesite.example/files")
                    {
                        imagePath = "https://recipesite.example/files/small/" + fileName;
                    }
                    else if (path == "https://recipesite.example/files/small" || path == "http://recipesite.example/files/small")
                    {
                        imagePath = "https://recipesite.example/files/small/" + fileName;
                    }
                    else if (path == "https://recipesite.example/images" || path == "http://recipesite.example/images")
                    {
                        imagePath = "https://recipesite.example/images/thumb/" + fileName;
                    }
                    else if (path == "https://recipesite.example/images/thumb" || path == "http://recipesite.example/images/thumb")
                    {
                        imagePath = "https://recipesite.example/images/thumb/" + fileName;
                    }
                    else if (path == "https://mirrorsite.example/RS/images" || path == "http://mirrorsite.example/RS/images")
                    {
                        // Mirror images map to the main site's full-size images folder, not to a
                        // thumb folder.
                        imagePath = "https://recipesite.example/images/" + fileName;
                    }
                    else
                    {
                        // Any other host or folder comes back unchanged.
                        imagePath = url;
                    }
                }
            }
            return imagePath;
        }

        /// <summary>
        /// Pops only when at least one popup is open, and any exception from the pop is swallowed,
        /// so callers can call this whether or not a popup is showing.
        /// </summary>
        public static void ClosePopup()
        {
            try
            {
                if (PopupNavigation.Instance.PopupStack.Count != 0)
                    PopupNavigation.PopAsync();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Because this is async void, callers cannot await it or learn when the alert is
        /// dismissed.
        /// </summary>
        public static async void MessageBox(string title, string message, string cancel)
        {
            await Application.Current.MainPage.DisplayAlert(title, message, cancel).ConfigureAwait(false);
        }

        public static async void GetAndroidStoreAppVersion()
        {

            try
            {
                string appVersion = AppInfo.VersionString;
                var current = Connectivity.NetworkAccess;
                var profiles = Connectivity.ConnectionProfiles;
                // Proceeds when the device reports internet access or has any WiFi profile.
                if (current == NetworkAccess.Internet || profiles.Contains(ConnectionProfile.WiFi))
                {
                    string packageName = AppInfo.PackageName;
                    // The STORE_URL environment variable, if set, replaces the default store host;
                    // the package name selects the app's page.
                    Uri uri = new Uri((Environment.GetEnvironmentVariable("STORE_URL") ?? "https://play.google.com") + "/store/apps/details?id=" + packageName + "&hl=en");
                    using (HttpClient client = new HttpClient())
                    {
                        using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, uri))
                        {
                            request.Headers.TryAddWithoutValidation("Accept", "text/html");
                            request.Headers.TryAddWithoutValidation("User-Agent", "Mozilla/5.0 (Windows NT 6.2; WOW64; rv:19.0) Gecko/20100101 Firefox/19.0");
                            request.Headers.TryAddWithoutValidation("Accept-Charset", "ISO-8859-1");
                            using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
                            {
                                try
                                {
                                    response.EnsureSuccessStatusCode();
                                    string html = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                                    // The lookbehind and lookahead require the number to sit
                                    // directly between "htlgb"> and </span>. It matches forms such
                                    // as "1.4" or "1.4.2": one to three digits, a dot, one to
                                    // three digits, then an optional dot and up to three digits.
                                    // Only the first match is used.
                                    var rex = new Regex("(?<=\"htlgb\">)(\\d{1,3}\\.\\d{1,3}\\.{0,1}\\d{0,3})(?=<\\/span>)", RegexOptions.Compiled);
                                    MatchCollection matches = rex.Matches(html);
                                    string value = matches.Count > 0 ? matches[0].Value : "Unknown";
                                    if (value != "Unknown")
                                    {
                                        // This is a plain string comparison, so "1.4" against
                                        // "1.4.0", or a store version older than the installed
                                        // one, still counts as different and shows the popup.
                                        if (value != appVersion)
                                        {
                                            await PopupNavigation.Instance.PushAsync(new UpdateAppPopUp());
                                        }
                                    }
                                    return;
                                }
                                catch
                                {
                                    return;
                                }
                            }

                        }

                    }
                }
            }
            catch (Exception)
            {
                // A request that fails before any response, such as with no real internet, ends
                // the check without a popup; as the method is async void, a rethrow would end the
                // app.
            }
        }
        #endregion

        /// <summary>
        /// Returns the stored version, or 0 when no row comes back or a SQLiteException is thrown.
        /// For the one HResult tested below, it also creates the version table, so the upgrade that
        /// follows can insert into it. Other exception types propagate to the caller.
        /// </summary>
        public static double GetDatabaseVersion()
        {
            double version = 0;
            try
            {
                var info = DependencyService.Get<ISQLite>().GetVersionInfo();
                if (info != null)
                    version = info.Version;
            }
            catch (SQLite.SQLiteException ex)
            {
                if (ex.HResult == -2146233088)
                {
                    DependencyService.Get<ISQLite>().CreateVersionTable();
                }
            }
            return version;
        }

        public static void UpgradeDB()
        {
            // The only upgrade step is 0 to 1; any other stored version leaves the database as it
            // is.
            if (GetDatabaseVersion() == 0)
            {
                DBUpgrader.Upg0To1();
            }
        }

        public static class DBUpgrader
        {
            /// <summary>
            /// Each step runs in its own try block, so a failure in one does not stop the later
            /// ones. The version row is written first, so a later launch reads 1 and skips this
            /// method even if a later step failed. Each table is created before its seed row is
            /// inserted.
            /// </summary>
            public static void Upg0To1()
            {
                try
                {
                    VersionInfo info = new VersionInfo();
                    info.Version = 1;
                    DependencyService.Get<ISQLite>().InsertVersionInfo(info);
                }
                catch { }
                try
                {

                    DependencyService.Get<ISQLite>().CreateAppLikeTable();
                }
                catch { }

                try
                {
                    Applike applike = new Applike();
                    // Seeds the like record with a zero count and the never-show flag off.
                    applike.LikeCount = 0;
                    applike.IsNeverShow = false;
                    DependencyService.Get<ISQLite>().InsertAppLike(applike);
                }
                catch { }

                try
                {

                    DependencyService.Get<ISQLite>().CreateAppUpdateTable();
                }
                catch { }

                try
                {
                    AppUpdate appupdate = new AppUpdate();
                    // In a custom format "/" is replaced by the current culture's date separator,
                    // so code reading ShowDate has to parse it with the same format and culture.
                    appupdate.ShowDate = DateTime.Now.ToString("dd/MM/yyyy");
                    DependencyService.Get<ISQLite>().InsertAppUpdate(appupdate);
                }
                catch { }             
            }
        }
    }
    	
	/// <summary>
	/// A plain data holder for one menu entry: an id, a title, an icon name and a Type held for
	/// that entry.
	/// </summary>
	public class MasterPageItem
	{
      public int id { get; set; }
	  public string Title { get; set; }
	  public string Icon { get; set; }
	  public Type TargetType { get; set; }
	}
}
