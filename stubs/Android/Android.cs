// Stand-in for the Android APIs the app calls (Android.App, Content, Content.PM, Content.Res, OS,
// Runtime, Util, Views, Widget, Graphics). No Android device or workload exists here: activities
// are plain objects that the launcher drives, toasts print and are kept, assets come from the
// app's copied Assets folder.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    /// <summary>
    /// The application context. Android gives one per process; here it is the first activity.
    /// </summary>
    public static class Application
    {
        public static Context Context { get; internal set; }
    }

    public class Activity : Context
    {
        public Activity()
        {
            Application.Context = this;
        }

        public Context ApplicationContext => Application.Context;
        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }

        /// <summary>
        /// Android's default back handling finishes the activity.
        /// </summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }

        public void Finish()
        {
            IsFinishing = true;
            Console.WriteLine("[activity] finished");
        }
    }
}

namespace Android.Content
{
    public class Context
    {
        public Android.Content.Res.AssetManager Assets { get; } = new Android.Content.Res.AssetManager();
        public Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// Opens the files that the build copied from the app's Assets folder.
    /// </summary>
    public class AssetManager
    {
        public Stream Open(string fileName)
        {
            return File.OpenRead(System.IO.Path.Combine(AppContext.BaseDirectory, "Assets", fileName));
        }
    }

    public class Resources
    {
        /// <summary>
        /// Android answers 0 for a name it does not hold; no framework resource ids exist here.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            return 0;
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
    public enum Permission { Denied = -1, Granted = 0 }
}

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1 }

    public static class ResourceIdManager
    {
        /// <summary>
        /// Android updates library resource ids at run time; the app's ids are final here.
        /// </summary>
        public static void UpdateIdValues() { }
    }
}

namespace Android.Util
{
    // The Android code imports this namespace; nothing of it is called.
    internal static class UtilNamespace { }
}

namespace Android.Graphics
{
    public struct Color
    {
        public byte A, R, G, B;

        public Color(int r, int g, int b, int a)
        {
            R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a;
        }

        public static Color Transparent => new Color(0, 0, 0, 0);

        /// <summary>
        /// Reads "#RRGGBB" or "#AARRGGBB".
        /// </summary>
        public static Color ParseColor(string colorString)
        {
            uint v = Convert.ToUInt32(colorString.TrimStart('#'), 16);
            if (colorString.Length == 7)
                v |= 0xFF000000;
            return new Color((int)(v >> 16) & 0xFF, (int)(v >> 8) & 0xFF, (int)v & 0xFF, (int)(v >> 24));
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable { }

    public class ColorDrawable : Drawable
    {
        public Color Color { get; }
        public ColorDrawable(Color color) { Color = color; }
    }
}

namespace Android.Views
{
    public class View
    {
        public View(Context context) { Context = context; }

        public Context Context { get; }
        public Android.Content.Res.Resources Resources => Context?.Resources;
        public int Id { get; set; }
        public Drawable Background { get; set; }

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        public void SetBackground(Drawable background) => Background = background;

        public virtual View FindViewById(int id) => Id == id ? this : null;
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context) { }

        public List<View> Children { get; } = new List<View>();

        public override View FindViewById(int id)
        {
            if (Id == id)
                return this;
            foreach (var child in Children)
            {
                var found = child.FindViewById(id);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    /// <summary>
    /// Prints each toast and keeps its text, so the launcher shows it and a test can read it.
    /// </summary>
    public class Toast
    {
        public static readonly List<string> Shown = new List<string>();
        readonly string _text;

        Toast(string text) { _text = text; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show()
        {
            lock (Shown)
                Shown.Add(_text);
            Console.WriteLine("[toast] " + _text);
        }
    }

    public class ImageView : Android.Views.View
    {
        public ImageView(Context context) : base(context) { }
        public Color ColorFilter { get; private set; }
        public void SetColorFilter(Color color) => ColorFilter = color;
    }

    public class EditText : Android.Views.View
    {
        public EditText(Context context) : base(context) { }
    }

    public class SearchView : Android.Views.ViewGroup
    {
        public SearchView(Context context) : base(context) { }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Drawable GetDrawable(Context context, int id) => new Drawable();
    }
}
