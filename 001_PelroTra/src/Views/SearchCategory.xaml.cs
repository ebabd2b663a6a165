/*
 * Filters the global category list by the text typed into the search bar and shows the matches ten
 * per page as CategoryControl items, with Back and Next buttons to move between pages. A text
 * change of three or more characters rebuilds the match list, resets to page 1 and sets the button
 * state, while clearing the box empties the results and shows the search grid again.
 * SearchDataGrid, DataGrid and NoDataGrid are toggled so that one of them is visible at a time.
 * BindSearch slices the match list by PageNumber and builds the controls on the main thread, and
 * tapping a control opens RecipeListPage for that category.
 */
using PelroTra.Controls;
using PelroTra.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;
using static PelroTra.Controls.CategoryControl;
using System.Threading.Tasks;

namespace PelroTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchCategory : ContentPage
    {
        /// <summary>
        /// Set from the tapped category's name and passed on to RecipeListPage.
        /// </summary>
        public string PageName;
        /// <summary>
        /// One-based: page n covers match indexes (n-1)*10 through n*10-1.
        /// </summary>
        public int PageNumber = 1;
        public const int ScrollPageSize = 10;
        public List<PostsByCategoryModel> RecipesList;
        public List<GetCategoryModel> CategoryListPage;
        public List<GetCategoryModel> CategoryListSplit = new List<GetCategoryModel>();
        public List<GetCategoryModel> CategorySearchListPage;
        public PelrotraApi.CategoryImageModelApi CategoryImageModelApis;
        public List<PelrotraApi.GetPostsByCategoryModelApi> RecipesListApi;
        public static List<PelrotraApi.GetCategoryModelApi> CategoryListApi;
        /// <summary>
        /// Lowercased query, or null after the box is cleared, which makes BindSearch render
        /// nothing.
        /// </summary>
        private string SearchText { get; set; }
        /// <summary>
        /// Holds the slice for the page that Next is about to move to.
        /// </summary>
        List<GetCategoryModel> NextPage = new List<GetCategoryModel>();

        public SearchCategory()
        {
            InitializeComponent();
        }

        private async void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.NewTextValue == string.Empty)
            {
                SearchText = null;
                await BindSearchOnCancel();
            }

            else if (e.NewTextValue.ToCharArray().Count() > 2)
            {
                SearchText = e.NewTextValue.ToLower();

                // Case-insensitive substring match on Name, recomputed from the whole
                // Global.CategoryList on each change; for example "pan" matches "Paneer".
                CategorySearchListPage = Models.Global.CategoryList.Where(s => s.Name.ToLower().Contains(SearchText.ToLower())).ToList();

                if (CategorySearchListPage.Count > 0)
                {
                    SearchDataGrid.IsVisible = false;
                    DataGrid.IsVisible = true;
                    NoDataGrid.IsVisible = false;


                    // Each new query starts again from the first page.
                    PageNumber = 1;
                    // With 10 or fewer matches everything fits on page 1, so both buttons are
                    // disabled and shown with the dimmed images.
                    if (PageNumber == 1 && CategorySearchListPage.Count <= ScrollPageSize)
                    {
                        BackBtn.IsEnabled = false;
                        NextBtn.IsEnabled = false;

                        BackBtn.Source = "BackDBtn.png";
                        NextBtn.Source = "NextDBtn.png";
                    }
                    else
                    {
                        // More than ten matches means a page 2 exists, so only Next is enabled.
                        BackBtn.IsEnabled = false;
                        NextBtn.IsEnabled = true;
                        BackBtn.Source = "BackDBtn.png";
                        NextBtn.Source = "NextBtn.png";
                    }

                    await Task.Run(async () =>
                    {
                        BindSearch();
                    });
                }
                else
                {


                    // No category matched, so the no-data grid shows a message containing the
                    // typed text.
                    SearchDataGrid.IsVisible = false;
                    DataGrid.IsVisible = false;
                    NoDataGrid.IsVisible = true;

                    lblNoData.Text = "'" + e.NewTextValue + "' की कोई कैटेगरी नहीं है";
                }
            }
        }

        /// <summary>
        /// Contains no awaits, so it finishes synchronously when awaited.
        /// </summary>
        public async Task BindSearchOnCancel()
        {
            stackCategory.Children.Clear();
            SearchDataGrid.IsVisible = true;
            DataGrid.IsVisible = false;
            NoDataGrid.IsVisible = false;
        }
        public async Task BindSearch()
        {
            await Task.Run(async () =>
            {

                Device.BeginInvokeOnMainThread(() =>
                {
                    // Skipped when the search text is null or empty, so paging after the box is
                    // cleared draws nothing.
                    if (!string.IsNullOrEmpty(SearchText))
                    {
                        lblPageNo.Text = PageNumber.ToString();
                        // For example, PageNumber 3 skips 20 matches and takes up to the next 10.
                        CategoryListPage = CategorySearchListPage.Skip((PageNumber - 1) * ScrollPageSize).Take(ScrollPageSize).ToList();

                        if (CategoryListPage.Count > 0)
                        {
                            // Cleared only when the slice has items, so an empty page leaves the
                            // earlier items showing.
                            stackCategory.Children.Clear();
                            CategoryListPage.ForEach(item =>
                            {

                                var ctg = new CategoryControl(item.Id);
                                ctg.Image = Models.Global.GetImagePath(item.FeaturedImage);
                                ctg.TitleText = item.Name;
                                ctg.DescText = item.Description;
                                // Each control reports its category id, which the handler below
                                // resolves.
                                ctg.OnCategoryClick += CategoryControl_OnCategoryClick;
                                stackCategory.Children.Add(ctg);
                            });
                        }
                    }
                });
            });
        }
        private async void CategoryControl_OnCategoryClick(int id)
        {

            // Resolves the id against the full global list to get the name shown on the next page.
            GetCategoryModel category = Models.Global.CategoryList.FirstOrDefault(p => p.Id == id);
            PageName = category.Name;
            await Navigation.PushAsync(new RecipeListPage(id, PageName));

        }

        private async void BackBtn_Clicked(object sender, EventArgs e)
        {

            try
            {
                // On page 1 the click does nothing.
                if (PageNumber > 1)
                {
                    PageNumber--;

                    // Landing on page 1 disables Back, and Next is enabled because the page just
                    // left lies ahead.
                    if (PageNumber == 1)
                    {
                        BackBtn.IsEnabled = false;
                        NextBtn.IsEnabled = true;

                        BackBtn.Source = "BackDBtn.png";
                        NextBtn.Source = "NextBtn.png";
                    }
                    else
                    {
                        BackBtn.IsEnabled = true;
                        NextBtn.IsEnabled = true;

                        BackBtn.Source = "BackBtn.png";
                        NextBtn.Source = "NextBtn.png";
                    }

                    await Task.Run(async () =>
                    {
                        BindSearch();
                    });

                }

            }
            catch (Exception ee)
            {
                // Any exception while paging is shown to the user in an alert.
                await DisplayAlert("Something Wrong", ee.Message, "Ok");

            }
        }
        private async void NextBtn_Clicked(object sender, EventArgs e)
        {
            try
            {


                // Checks one page ahead and then two pages ahead. With 25 matches on page 1: page
                // 2 holds matches 10–19, page 3 holds 20–24, so Next stays enabled and page 2 is
                // drawn. On the next click page 3 has 5 matches, page 4 is empty, so Next is
                // disabled and page 3 is drawn.
                PageNumber++;
                NextPage = CategorySearchListPage.Skip((PageNumber - 1) * ScrollPageSize).Take(ScrollPageSize).ToList();

                if (NextPage.Count > 0)
                {
                    PageNumber++;


                    List<GetCategoryModel> nextList = CategorySearchListPage.Skip((PageNumber - 1) * ScrollPageSize).Take(ScrollPageSize).ToList();

                    if (nextList.Count > 0)
                    {

                        NextBtn.IsEnabled = true;
                        BackBtn.IsEnabled = true;

                        BackBtn.Source = "BackBtn.png";
                        NextBtn.Source = "NextBtn.png";
                    }
                    else
                    {
                        NextBtn.IsEnabled = false;
                        BackBtn.IsEnabled = true;

                        BackBtn.Source = "BackBtn.png";
                        NextBtn.Source = "NextDBtn.png";
                    }
                    // Steps back from the two-ahead check to the page that is actually drawn.
                    PageNumber--;

                    await Task.Run(async () =>
                    {
                        BindSearch();
                    });
                }
                else
                {
                    // With no further page, the increment is undone and the current page stays.
                    PageNumber--;
                }
            }


            catch (Exception exe)
            {
                await DisplayAlert("Something Wrong", exe.Message, "OK");

            }
        }

    }
}
