using Android.Graphics;
using Android.Views;
using PelroTra.Classes;
using PelroTra.Droid;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomViewCell), typeof(CustomViewCellRenderer))]
namespace PelroTra.Droid
{
    /// <summary>
    /// Swaps the cell background to SelectedItemBackgroundColor while selected and restores the
    /// original background afterwards.
    /// </summary>
    public class CustomViewCellRenderer : ViewCellRenderer
    {
        private Android.Views.View _cellCore;
        private Android.Graphics.Drawables.Drawable _unselectedBackground;
        private bool _selected;

        protected override Android.Views.View GetCellCore(Cell item, Android.Views.View convertView, ViewGroup parent, Android.Content.Context context)
        {
            // The original background is captured each time the native cell is built, so it can be
            // restored on deselection. The flag starts from the row's selection in its list, as a
            // selected row can be rebuilt when it scrolls back into view.
            _cellCore = base.GetCellCore(item, convertView, parent, context);
            _selected = item.Parent is ListView list && list.SelectedItem != null && list.SelectedItem == item.BindingContext;
            _unselectedBackground = _cellCore.Background;

            return _cellCore;
        }

        protected override void OnCellPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnCellPropertyChanged(sender, args);

            // Selection is tracked by toggling on each IsSelected change rather than reading the
            // cell's value, so this relies on changes alternating select and deselect starting
            // from the state read when the native cell was built.
            if (args.PropertyName == "IsSelected")
            {
                _selected = !_selected;

                if (_selected)
                {
                    // Assumes the sender is a CustomViewCell; any other cell type makes formsCell
                    // null.
                    var formsCell = sender as CustomViewCell;
                    _cellCore.SetBackgroundColor(formsCell.SelectedItemBackgroundColor.ToAndroid());
                }
                else
                {
                    _cellCore.SetBackground(_unselectedBackground);
                }

            }
        }
    }
}
