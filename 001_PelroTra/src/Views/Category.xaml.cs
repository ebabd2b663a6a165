/*
 * Shows Global.CategoryList as pages of ten category controls, with Back and Next buttons to move
 * between pages and a tap on a category to open its recipe list. The constructor checks
 * connectivity first and loads the page only once a connection is found. Every page change sets
 * PageNumber and then calls BindData, which rebuilds the stack from PageNumber on the main thread.
 * Navigation to other pages goes through the PushPage delegate that the host supplies.
 */
using PelroTra.Controls;
using PelroTra.PelrotraApi;
using PelroTra.Models;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PelroTra.Classes;

namespace PelroTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Category : ContentPage
    {
        public string PageName;
        /// <summary>
        /// Items shown per page; page N covers list entries (N-1)*10 through N*10-1, so page 3
        /// starts at index 20.
        /// </summary>
        public const int ScrollPageSize = 10;
        /// <summary>
        /// One-based; BindData reads it to choose the slice, so it must be set before BindData
        /// runs.
        /// </summary>
        public int PageNumber = 1;

        public List<PostsByCategoryModel> RecipesList;
        public List<GetCategoryModel> CategoryListPage;
        public  List<GetCategoryModel> CategoryListSplit = new List<GetCategoryModel>();
        public CategoryImageModelApi CategoryImageModelApis;
        public List<GetPostsByCategoryModelApi> RecipesListApi;
        public static List<GetCategoryModelApi> CategoryListApi;
        public Action<ContentPage> PushPage;
        private List<GetCategoryModel> NextPage;

        public Category()
        {
            
            InitializeComponent();
            CheckInternet();
          }

       
        private void NavigateToPage(ContentPage page)
        {
            // If no PushPage delegate is assigned, the call is skipped and no page opens.
            PushPage?.Invoke(page);
        }

        public async void CheckInternet()
        {
            var current = Connectivity.NetworkAccess;
            var profiles = Connectivity.ConnectionProfiles;

            // A WiFi profile counts as online even when NetworkAccess reports something other than
            // Internet.
            if (current == NetworkAccess.Internet || profiles.Contains(ConnectionProfile.WiFi))
            {
                await LoadPage();
            }
            else
            {
                // Either button only dismisses the alert; the state is then read again, and while
                // still offline the method calls itself, so the alert repeats until a connection
                // appears.
                await DisplayAlert("Network Error", "Please check the internet connection and try again", "OK", "Cancel");
                if (current == NetworkAccess.Internet || profiles.Contains(ConnectionProfile.WiFi))
                {
                    await LoadPage();
                }
                else
                {
                    CheckInternet();
                }
            }

        }
        public async Task LoadPage()
        {
            CategoryListPage = Global.CategoryList.Skip((PageNumber - 1) * ScrollPageSize).Take(ScrollPageSize).ToList();
            
            // An empty category list leaves the stack empty and the page label unset.
            if (CategoryListPage.Count > 0)
            {
                await Task.Run(async () =>
                {
                    BindData();
                });
            }
        }
        public async Task BindData()
        {
            

            await Task.Run(async () =>
            {
                // The stack and label are UI elements, so the rebuild is posted to the main thread
                // rather than run on the worker.
                Device.BeginInvokeOnMainThread(() =>
                {
                    lblPageNo.Text = PageNumber.ToString();
                    

                    CategoryListPage = Global.CategoryList.Skip((PageNumber - 1) * ScrollPageSize).Take(ScrollPageSize).ToList();

                    // Old controls are removed so that only the current page's ten or fewer
                    // entries remain.
                    stackCategory.Children.Clear();
                    CategoryListPage.ForEach(item =>
                    {

                        
                        CategoryControl categoryControl = new CategoryControl(item.Id)
                        {
                            Image= Global.GetImagePath(item.FeaturedImage),
                            TitleText = item.Name,
                            DescText = item.Description,                            
                        };
                        categoryControl.OnCategoryClick += CategoryControl_OnCategoryClick;
                       
                        stackCategory.Children.Add(categoryControl);
                    });
                });
            });
        }

        private void CategoryControl_OnCategoryClick(int id)
        {
            
            // Only the id comes from the control; the name used as the next page's title is looked
            // up in the shared list.
            GetCategoryModel category = Global.CategoryList.FirstOrDefault(p => p.Id == id);
            PageName = category.Name;
            
            NavigateToPage(new RecipeListPage(id, PageName));

        }
        
        private async void BackBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (PageNumber > 1)
                {
                    PageNumber--;
                    // Reaching page 1 disables Back; Next is always re-enabled because the page
                    // just left lies after this one.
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
                        BindData();

                    });
                }
            }
            catch (Exception ex)
            {
               await  DisplayAlert("Something Wrong", ex.Message, "Ok");
            }
        }


        private async void NextBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                // PageNumber is probed ahead: it is incremented once to test the next page, again
                // to test the one after, then decremented so it ends one above where it started.
                // With 25 categories on page 2, page 3 holds 5 items and page 4 none, so Next is
                // disabled and page 3 is shown.
                PageNumber++;
                NextPage = Global.CategoryList.Skip((PageNumber - 1) * ScrollPageSize).Take(ScrollPageSize).ToList();
                if (NextPage.Count > 0)
                {
                    PageNumber++;
                    if (Global.CategoryList.Skip((PageNumber - 1) * ScrollPageSize).Take(ScrollPageSize).ToList().Count > 0)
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

                    PageNumber--; 
                    await Task.Run(async () =>
                    {
                        BindData();
                    });

                }
                else
                {
                    // Nothing exists past the current page, so the increment is undone.
                    PageNumber--;
                }


            }
            catch (Exception ex)
            {
                await DisplayAlert("Something Wrong", ex.Message, "Ok");

            }
        }


        private void Exit_Clicked(object sender, EventArgs e)
        {
            // Closing goes through the platform implementation registered with DependencyService
            // for IAndroidMethods.
            DependencyService.Get<IAndroidMethods>().CloseApp();
        }

        private void SearchIcon_Clicked(object sender, EventArgs e)
        {
            // Search opens through the same PushPage delegate as the recipe list.
            NavigateToPage(new SearchCategory());
        }
    }
}
