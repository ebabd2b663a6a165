/*
 * A page that filters the in-memory Global.RecipeList by title as the user types and shows the
 * matches ten at a time, with Back and Next buttons, bookmark toggles and recipe opening.
 * SearchBar_TextChanged fills RecipeSearchListPage, resets PageNumber and sets the button states,
 * then calls BindSearch. BindSearch slices the current page into RecipeListPage and builds the
 * RecipeControl cards on the main thread. The paging buttons change PageNumber and rebind. Opening
 * a recipe reads the local SQLite store first and otherwise fetches the recipe from the API and
 * caches it.
 */
using PelroTra.Controls;
using PelroTra.Models;
using PelroTra.PelrotraApi;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PelroTra.Classes;

namespace PelroTra.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SearchLatestRecipe : ContentPage
	{
		#region Initialization

		/// <summary>
		/// Used both for the Skip/Take page slices and for deciding whether the Next button is
		/// enabled.
		/// </summary>
		public const int ScrollPageSize = 10;

		/// <summary>
		/// Title of the recipe last tapped, passed to RecipePage by PushRecipe.
		/// </summary>
		private string pageName;

		/// <summary>
		/// These file names are compared with the bookmark image's FileImageSource.File to decide
		/// which way a tap toggles; bookmarkImageH marks a bookmarked recipe.
		/// </summary>
		public const string bookmarkImage = "Bookmark.png";
		public const string bookmarkImageH = "Bookmark_H.png";

		/// <summary>
		/// Set by GetRecipeData and read by PushRecipe when it navigates.
		/// </summary>
		public GetPostModel Recipe;
		public GetPostModelApi RecipeApi;

		/// <summary>
		/// Static, so they are shared by every instance of the page: RecipeSearchListPage holds all
		/// matches and RecipeListPage holds the slice now on screen.
		/// </summary>
		public static List<GetLatestPostModel> RecipeListPage;
		public static List<GetLatestPostModel> RecipeSearchListPage;
		public static List<GetPostsLatestModelApi> RecipeListApi;
		private List<GetLatestPostModel> NextPage;

		/// <summary>
		/// Holds the lowercased query, or null after clearing, in which case BindSearch renders
		/// nothing.
		/// </summary>
		private string SearchText { get; set; }
		/// <summary>
		/// One-based index of the page shown in lblPageNo.
		/// </summary>
		public int PageNumber = 1;

		public SearchLatestRecipe()
		{
			InitializeComponent();
		}
		private async void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Clearing the box brings back the initial search grid and removes the cards.
			if (e.NewTextValue == string.Empty)
			{
				SearchText = null;
				await BindSearchOnCancel();
			}
			else
			{
				// Filtering starts only at three characters: "da" leaves the screen unchanged and
				// "dal" filters.
				if (e.NewTextValue.ToCharArray().Count() > 2)
				{
					SearchText = e.NewTextValue.ToLower();
					// Case-insensitive substring match on the title.
					RecipeSearchListPage = Global.RecipeList.Where(s => s.title.ToLower().Contains(SearchText.ToLower())).ToList();
					if (RecipeSearchListPage.Count > 0)
					{
						SearchDataGrid.IsVisible = false;
						DataGrid.IsVisible = true;
						NoDataGrid.IsVisible = false;
						// Each new search starts again from the first page.
						PageNumber = 1;

						// With ten or fewer matches there is only one page.
						if (PageNumber == 1 && RecipeSearchListPage.Count <= ScrollPageSize)
						{
							BackBtn.IsEnabled = false;
							NextBtn.IsEnabled = false;
							BackBtn.Source = "BackDBtn.png";
							NextBtn.Source = "NextDBtn.png";
						}
						else
						{
							// More than ten matches, for example 23, gives pages 1 to 3, so Next
							// starts enabled.
							BackBtn.IsEnabled = false;
							NextBtn.IsEnabled = true;
							BackBtn.Source = "BackDBtn.png";
							NextBtn.Source = "NextBtn.png";
						}

						// BindSearch marshals its UI work to the main thread itself.
						await Task.Run(async () => { BindSearch(); });
					}
					else
					{
						SearchDataGrid.IsVisible = false;
						DataGrid.IsVisible = false;
						NoDataGrid.IsVisible = true;
						lblNoData.Text = "'" + e.NewTextValue + "' की कोई रेसिपी नहीं है";
					}
				}
			}
		}

		#endregion

		#region Bind Search data and Bind UI

		public async Task BindSearchOnCancel()
		{
			stackRecipe.Children.Clear();
			SearchDataGrid.IsVisible = true;
			DataGrid.IsVisible = false;
			NoDataGrid.IsVisible = false;
		}

		public async Task BindSearch()
		{
			try
			{
				await Task.Run(async () =>
				{
					Device.BeginInvokeOnMainThread(() =>
					{
						// If the text was cleared before this runs on the main thread, nothing is
						// drawn.
						if (!string.IsNullOrEmpty(SearchText))
						{
							lblPageNo.Text = PageNumber.ToString();

							// For PageNumber 3 this skips 20 and takes 10, so 23 matches leave the
							// last 3 items.
							RecipeListPage = RecipeSearchListPage.Skip((PageNumber - 1) * ScrollPageSize).Take(ScrollPageSize).ToList();

							if (RecipeListPage.Count > 0)
							{
								stackRecipe.Children.Clear();
								RecipeListPage.ForEach(item =>
								{
									var recipeControl = new RecipeControl(item.id, item.latestPostId)
									{
										Image = Global.GetImagePath(item.featuredImage),
										ImageBookmark = item.isBookmark,
										TitleText = item.title,
										DescText = item.excerpt
									};

									recipeControl.OnRecipeClick += RecipeControl_OnRecipeClick;
									// The recipe id is stored on the Image so that the bookmark
									// handler, which only receives the Image, can find its item.
									recipeControl.FindByName<Image>("imgBookmark").ClassId = item.id.ToString();
									recipeControl.OnBookmarkClick += RecipeControl_OnBookmarkClick;

									stackRecipe.Children.Add(recipeControl);
								});
							}
						}
					});
				});
			}
			catch (Exception)
			{
				throw;
			}
		}

		private void RecipeControl_OnBookmarkClick(object arg1, EventArgs arg2)
		{
			Image sender = arg1 as Image;
			int recipeId = Convert.ToInt32(sender.ClassId);

			// Only the current page slice is searched.
			var item = RecipeListPage.FirstOrDefault(p => p.id == recipeId);
			if (item.featuredImage != null)
			{
				FileImageSource filesource = sender.Source as FileImageSource;


				BookmarkModel model = new BookmarkModel
				{
					tableName = Global.LatestName,
					recipeId = recipeId,
					title = item.title,
					excerpt = item.excerpt,
					featuredImage = item.featuredImage
				};
				// The direction comes from the image now shown: the plain image means the recipe
				// is added, otherwise it is removed.
				if (filesource.File == bookmarkImage)
				{
					sender.Source = bookmarkImageH;
					ToastMessage("Added to Bookmark");
					model.isBookmark = bookmarkImageH;

					// The post tables, the bookmark table and the in-memory Global.RecipeList
					// entry are all updated, so later searches show the new state.
					DependencyService.Get<ISQLite>().UpdateLatestBookmark(recipeId, bookmarkImageH);
					DependencyService.Get<ISQLite>().UpdatePost(recipeId, bookmarkImageH, "LatestPost");
					DependencyService.Get<ISQLite>().InsertBookmark(model);

					var globalItem = Global.RecipeList.FirstOrDefault(x => x.id == recipeId);
					if (globalItem != null)
					{
						globalItem.isBookmark = bookmarkImageH;
					}
				}
				else
				{
					sender.Source = bookmarkImage;
					ToastMessage("Remove From Bookmark");
					model.isBookmark = bookmarkImage;

					DependencyService.Get<ISQLite>().UpdateLatestBookmark(recipeId, bookmarkImage);
					DependencyService.Get<ISQLite>().UpdatePost(recipeId, bookmarkImage, "LatestPost");
					DependencyService.Get<ISQLite>().DeleteBookmark(model);

					var globalItem = Global.RecipeList.FirstOrDefault(x => x.id == recipeId);
					if(globalItem!=null)
					{
						globalItem.isBookmark = bookmarkImage;
					}
				}
			}
		}

		private async void RecipeControl_OnRecipeClick(int id, int postId)
		{
			// Both the id and latestPostId must match.
			var model = Global.RecipeList.FirstOrDefault(p => p.latestPostId == postId && p.id == id);
			pageName = model.title;

			// The loading popup stays up while PushRecipe fetches, and Global.ClosePopup runs
			// after it returns, on success or failure.
			await PopupNavigation.Instance.PushAsync(new LoadScreen(), true);

			await PushRecipe(id, postId);

			Global.ClosePopup();
		}


		public async Task<bool> PushRecipe(int id, int postId)
		{
			// On success an ad is shown and RecipePage is opened; a false result shows the network
			// message instead.
			if (await GetRecipeData(id, postId))
			{
				ShowAd();
				await Navigation.PushAsync(new RecipePage(Recipe, pageName, Global.LatestName));
				return true;
			}
			else
			{
				await MessageBoxNoInternet();
				return false;
			}
		}

		public async Task<bool> GetRecipeData(int id, int postId)
		{
			try
			{
				// Reads the cached post by table name and id first.
				Recipe = DependencyService.Get<ISQLite>().GetPost(Global.LatestName, id);

				if (Recipe != null)
				{
					return true;
				}
				else
				{
					// On a cache miss, the API result is merged with the list item's image and
					// bookmark state and then inserted, so the next open is served from the cache.
					RecipeApi = await Api.GetPost(postId);
					var item = Global.RecipeList.Where(x => x.id == id && x.latestPostId == postId).FirstOrDefault();
					if (RecipeApi != null && item != null)
					{
						Recipe = new GetPostModel
						{
							tableName = Global.LatestName,
							postId = item.id,
							title = RecipeApi.Title,
							excerpt = RecipeApi.excerpt,
							content = RecipeApi.content,
							featured_Image = item.featuredImage,
							viewsCount = RecipeApi.ViewsCount,
							isBookmark = item.isBookmark
						};

						DependencyService.Get<ISQLite>().InsertPost(Recipe);

						return true;
					}
					else
					{
						return false;
					}
				}
			}
			catch (Exception e)
			{
				// Any exception is shown and false returned, so PushRecipe also shows the network
				// message afterwards.
				await DisplayAlert("Something Wrong", e.Message, "Ok");
				return false;
			}
		}
		#endregion

		#region Next Prev Button and Back Button
		protected override bool OnBackButtonPressed()
		{
			try
			{
				// The hardware back button closes an open popup first, otherwise it pops the page;
				// returning true marks the event as handled in both cases.
				if (PopupNavigation.Instance.PopupStack.Count != 0)
				{
					Global.ClosePopup();
				}
				else
				{
					Navigation.PopAsync();
				}
			}
			catch (Exception e)
			{
				DisplayAlert("Something Wrong", e.Message, "Ok");
			}

			return true;
		}

		private async void BackBtn_Clicked(object sender, EventArgs e)
		{
			try
			{
				// On the first page a tap does nothing.
				if (PageNumber > 1)
				{
					PageNumber--;

					// Back is disabled on the first page, and Next stays enabled because a later
					// page was just left.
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
					await Task.Run(async () => { BindSearch(); });
				}
			}
			catch (Exception ex)
			{
				await DisplayAlert("Something Wrong", ex.Message, "Ok");
			}
		}

		private async void NextBtn_Clicked(object sender, EventArgs e)
		{
			try
			{
				PageNumber++;
				// Probes the page after the one being shown. If it is empty, the increment is undone
				// and the list does not change.
				NextPage = RecipeSearchListPage.Skip((PageNumber - 1) * ScrollPageSize).Take(ScrollPageSize).ToList();
				if (NextPage.Count() > 0)
				{
					// A second increment probes one page further to decide whether Next stays
					// enabled, and the decrement below returns to the target page. With 23
					// matches, Next on page 1 finds page 3 non-empty and keeps Next on; Next on
					// page 2 finds page 4 empty and disables it.
					PageNumber++;
					if (RecipeSearchListPage.Skip((PageNumber - 1) * ScrollPageSize).Take(ScrollPageSize).ToList().Count() > 0)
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
					await Task.Run(async () => { BindSearch(); });
					// An interstitial ad follows each forward page change.
					ShowAd();
				}
				else
				{
					PageNumber--;
				}
			}
			catch (Exception ex)
			{
				await DisplayAlert("Something Wrong", ex.Message, "Ok");
			}
		}

		public async Task ShowAd()
		{
			await Task.Run(async () =>
			{
				// The interstitial is shown through the dependency service on the main thread.
				Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
				{
					try
					{
						DependencyService.Get<IAdInterstitial>().ShowAd();
					}
					catch (Exception)
					{
						throw;
					}
				});
			});
		}
		#endregion

		public static void ToastMessage(string message)
		{
			// Shows a short Android toast using the application context.
			Android.Widget.Toast.MakeText(Android.App.Application.Context, message, ToastLength.Short).Show();
		}

		public async Task MessageBoxNoInternet()
		{
			// Shown when GetRecipeData returns false.
			await DisplayAlert("Network Error", "Slow internet please check the internet connection and try again", "OK");
		}
	}
}
