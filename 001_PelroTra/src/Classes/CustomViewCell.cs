/*
 * Adds a bindable background color for a selected list item to ViewCell; the property only stores
 * and reports the value.
 */
using Xamarin.Forms;

namespace PelroTra.Classes
{
    public class CustomViewCell : ViewCell
    {
        public static readonly BindableProperty SelectedItemBackgroundColorProperty =
            BindableProperty.Create(nameof(SelectedItemBackgroundColor), typeof(Color), typeof(CustomViewCell), null, BindingMode.TwoWay);

        public Color SelectedItemBackgroundColor
        {
            // Both accessors go through the bindable property, so bindings, including two-way
            // ones, see the same value.
            get { return (Color)GetValue(SelectedItemBackgroundColorProperty); }
            set { SetValue(SelectedItemBackgroundColorProperty, value); }
        }
    }
}
