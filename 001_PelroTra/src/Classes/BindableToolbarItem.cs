using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace PelroTra.Classes
{
    public class BindableToolbarItem : ToolbarItem
    {
        public static readonly BindableProperty IsVisibleProperty =
        BindableProperty.Create("IsVisible", typeof(bool), typeof(BindableToolbarItem), true, propertyChanged: OnIsVisibleChanged);
        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }
        /// <summary>
        /// Adds or removes the item from the owning page's toolbar so hiding it takes the item out
        /// entirely.
        /// </summary>
        static void OnIsVisibleChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var item = bindable as BindableToolbarItem;
            // An item not yet attached to a page has no toolbar to change, so the new value only
            // takes effect on a later change.
            if (item == null || item.Parent == null)
            {
                return;
            }

            // Assumes the parent is a ContentPage; any other parent type makes this a null
            // reference.
            var toolbarItems = (item.Parent as ContentPage).ToolbarItems;

            if ((bool)newvalue)
            {
                // The collection change is queued to the UI thread, so the toolbar updates after
                // this handler returns. The toolbar is checked when the change runs, so a quick
                // show then hide still ends hidden.
                Device.BeginInvokeOnMainThread(() => {
                    if (!toolbarItems.Contains(item))
                        toolbarItems.Add(item);
                });
            }
            else
            {
                Device.BeginInvokeOnMainThread(() => {
                    toolbarItems.Remove(item);
                });
            }
        }
    }
}
