/*
 * Displays a tappable category tile whose image, title and description come from three bindable
 * string properties. Each property's change callback writes the new value straight into a named
 * element of the XAML layout. The numeric id passed to the constructor is stored and sent through
 * OnCategoryClick when the tile's frame is tapped, after a short grow-and-shrink animation.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelroTra.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryControl : ContentView
    {
        public delegate void CategoryHandler(int id);
        public event CategoryHandler OnCategoryClick;
        /// <summary>
        /// Id reported to OnCategoryClick subscribers; it can be replaced later through ID, and a
        /// tap always sends the current value.
        /// </summary>
        private int _id;

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Stores the id before loading the XAML, so the named elements that the change callbacks
        /// write to exist once construction finishes.
        /// </summary>
        public CategoryControl(int itemid)
        {
            _id = itemid;
            InitializeComponent();
        }
        public static BindableProperty ImageProperty =
   BindableProperty.Create("Image",
       typeof(string),
       typeof(CategoryControl),
       "",
       defaultBindingMode: BindingMode.TwoWay,
       propertyChanged: ImageSourcePropertyChanged);

        public string Image
        {
            get
            {
                return GetValue(ImageProperty).ToString();
            }
            set
            {
                SetValue(ImageProperty, value);

            }
        }

        /// <summary>
        /// The new string must parse as an absolute URI or the Uri constructor throws; the
        /// downloaded image is cached for 90 days.
        /// </summary>
        static void ImageSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var uc = bindable as CategoryControl;
            uc.categoryImage.Source = new UriImageSource
            {
                Uri = new Uri(newValue.ToString()),
                CachingEnabled = true,
                CacheValidity = TimeSpan.FromDays(90)
            };
        }

        private static BindableProperty TitleTextProperty =
    BindableProperty.Create("TitleText",
        typeof(string),
        typeof(CategoryControl),
        "",
        defaultBindingMode: BindingMode.TwoWay,
        propertyChanged: TitleTextPropertyChanged);

        public string TitleText
        {
            get
            {
                return GetValue(TitleTextProperty).ToString();
            }
            set
            {
                SetValue(TitleTextProperty, value);

            }
        }

        static void TitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var uc = bindable as CategoryControl;
            uc.catTitle.Text = newValue.ToString();
        }

        private static BindableProperty DescTextProperty =
   BindableProperty.Create("DescText",
       typeof(string),
       typeof(CategoryControl),
       "",
       defaultBindingMode: BindingMode.TwoWay,
       propertyChanged: DescTextPropertyChanged);

        public string DescText
        {
            get
            {
                return GetValue(DescTextProperty).ToString();
            }
            set
            {
                SetValue(DescTextProperty, value);

            }
        }

        static void DescTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var uc = bindable as CategoryControl;
            uc.catDesc.Text = newValue.ToString();
        }

        /// <summary>
        /// Sender is cast to Frame, so this handler only works when attached to a Frame; the frame
        /// scales to 1.2 in 50 ms and back in 50 ms, and subscribers are told only after both
        /// animations finish, roughly 100 ms after the tap.
        /// </summary>
        private async void Category_Tapped(object sender, EventArgs e)
        {
            var frame = (Frame)sender;
            await frame.ScaleTo(1.2, 50);
            await frame.ScaleTo(1, 50);
            OnCategoryClick?.Invoke(_id);
        }
    }
}
