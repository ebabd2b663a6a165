/*
 * Registered for every Xamarin.Forms Editor, it replaces the native EditText background with a
 * transparent color once the control exists, dropping the default background drawing.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using PelroTra.Droid;
using Android.Graphics;

[assembly: ExportRenderer(typeof(Editor), typeof(CustomEditorRenderer))]
namespace PelroTra.Droid
{
    [System.Obsolete]
	public class CustomEditorRenderer : EditorRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                Control.Background  = new ColorDrawable(Android.Graphics.Color.Transparent);
            }
        }
    }
}
