/*
 * Shows one recipe as a tappable card. Four string bindable properties each push their new value
 * into a named child view through a static change callback, so bindings or setters update the
 * image, bookmark icon, title and excerpt. The constructor stores a recipe id and a post id, which
 * ID and PostID can later replace. Tapping the card plays a short scale pulse and then raises
 * OnRecipeClick with those ids. A bookmark tap is passed straight on through OnBookmarkClick.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelroTra.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecipeControl : ContentView
    {
        /// <summary>
        /// Each property defaults to an empty string. Its change callback runs only when the value
        /// actually changes, so the default never reaches the child views.
        /// </summary>
        public static BindableProperty ImageProperty =
            BindableProperty.Create("Image", typeof(string), typeof(RecipeControl), "", BindingMode.TwoWay, propertyChanged: ImageSourcePropertyChanged);
        public static BindableProperty ImageBookmarkProperty =
            BindableProperty.Create("ImageBookmark", typeof(string), typeof(RecipeControl), "", BindingMode.TwoWay, propertyChanged: ImageBookmarkSourcePropertyChanged);
        static BindableProperty TitleTextProperty =
            BindableProperty.Create("TitleText", typeof(string), typeof(RecipeControl), "", BindingMode.TwoWay, propertyChanged: TitleTextPropertyChanged);
        static BindableProperty DescTextProperty =
            BindableProperty.Create("DescText", typeof(string), typeof(RecipeControl), "", BindingMode.TwoWay, propertyChanged: DescTextPropertyChanged);
        private int _id;
        private int _postId;

        public int ID
        {
            get => _id;
            set => _id = value;
        }
        public int PostID
        {
            get => _postId;
            set => _postId = value;
        }

        /// <summary>
        /// The ids are read only when the card is tapped, so changing ID or PostID later changes
        /// what OnRecipeClick reports.
        /// </summary>
        public RecipeControl(int id, int postId)
        {
            _id = id;
            _postId = postId;
            InitializeComponent();
        }

        public string Image
        {
            get { return GetValue(ImageProperty).ToString(); }
            set { SetValue(ImageProperty, value); }
        }

        static void ImageSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            RecipeControl control = (RecipeControl)bindable;
            // The new value must parse as an absolute URI. The downloaded image is cached and
            // reused for 90 days before it is fetched again.
            control.imageRecipe.Source = new UriImageSource()
            {
                Uri = new Uri(newValue.ToString()),
                CachingEnabled = true,
                CacheValidity = TimeSpan.FromDays(90)
            };
        }

        public string ImageBookmark
        {
            get { return GetValue(ImageBookmarkProperty).ToString(); }
            set { SetValue(ImageBookmarkProperty, value); }
        }

        static void ImageBookmarkSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            RecipeControl control = (RecipeControl)bindable;
            // Unlike the main image, the bookmark icon is loaded from a local file name rather
            // than a web address.
            control.imgBookmark.Source = ImageSource.FromFile(newValue.ToString());
        }

        public string TitleText
        {
            get { return GetValue(TitleTextProperty).ToString(); }
            set { SetValue(TitleTextProperty, value); }
        }

        static void TitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            RecipeControl control = (RecipeControl)bindable;
            control.title.Text = newValue.ToString();
        }
        public string DescText
        {
            get { return GetValue(DescTextProperty).ToString(); }
            set { SetValue(DescTextProperty, value); }
        }

        static void DescTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            RecipeControl control = (RecipeControl)bindable;
            control.excerpt.Text = newValue.ToString();
        }

        public event Action<object, EventArgs> OnBookmarkClick;

        public event RecipeHandler OnRecipeClick;

        public delegate void RecipeHandler(int id, int postId);

        /// <summary>
        /// Each ScaleTo lasts 50 ms, so the card grows to 120% and shrinks back over about 100 ms.
        /// OnRecipeClick is raised only after both steps finish, using the ids current at that
        /// moment.
        /// </summary>
        async void ViewPost_Tapped(object sender, EventArgs e)
        {
            var grid = (Grid)sender;
            await grid.ScaleTo(1.2, 50);
            await grid.ScaleTo(1, 50);
            OnRecipeClick?.Invoke(_id, _postId);
        }

        /// <summary>
        /// The tap is forwarded with its original sender and arguments. Unlike the card tap, it
        /// carries no ids and plays no animation.
        /// </summary>
        void Bookmark_Tapped(object sender, EventArgs e)
        {
            OnBookmarkClick?.Invoke(sender, e);
        }
    }
}
