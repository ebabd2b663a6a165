/*
 * Registered for every SearchBar, it restyles the native SearchView after the base renderer
 * creates it. The whole control gets the SearchBackground drawable, and the internal search_plate
 * view is cleared to transparent to drop its underline. The magnifier icon is tinted grey when it
 * is found as an ImageView.
 */
using Android.Content;
using Android.Graphics.Drawables;
using AndroidX.Core.Content;
using PelroTra.Droid;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AColor = Android.Graphics.Color;

[assembly: ExportRenderer(typeof(SearchBar), typeof(CustomSearchBarRenderer))]
namespace PelroTra.Droid
{
    public class CustomSearchBarRenderer : SearchBarRenderer
    {
        public CustomSearchBarRenderer() { }

        public CustomSearchBarRenderer(Context context) : base(context)
        {

        }

        /// <summary>
        /// Android uses this signature when it hands back an existing Java peer; it ignores handle
        /// and transfer and calls the parameterless base.
        /// </summary>
        public CustomSearchBarRenderer(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base()
        {

        }



        private CustomSearchBar CustomSearchBar;
        private AColor BorderColor = AColor.Transparent;
        private int BorderWidth = 1;


        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                Control.Background = ContextCompat.GetDrawable(Forms.Context, Resource.Drawable.SearchBackground);

                // To remove underline below SearchBar 
                int searchPlateId = Resources.GetIdentifier("android:id/search_plate", null, null);
                Control.FindViewById(searchPlateId).SetBackgroundColor(AColor.Transparent);

                // To change icon color
                (Control?.FindViewById(Context.Resources.GetIdentifier("android:id/search_mag_icon", null, null)) as Android.Widget.ImageView)?.SetColorFilter(AColor.ParseColor("#9e9e9e"));

            }
        }
    }
}
