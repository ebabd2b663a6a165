/*
 * Pages through the cached Global.CategoryList sixteen categories at a time for a bound view, with
 * back and next commands and a select command that opens the recipe list for one category. Every
 * page change assigns a new collection to CategoryModels so the setter raises PropertyChanged.
 * PageNumber is 1-based, and the first page is sliced in the constructor, so Global.CategoryList
 * must be filled before construction.
 */
using PelroTra.Models;
using PelroTra.PelrotraApi;
using PelroTra.Views;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace PelroTra.ViewModel
{
	public class CategoryViewModel : INotifyPropertyChanged
	{
		public string PageName;
		public int PageNumber = 1;
		public const int ScrollPageSize = 16;
		private Command<int> _selectCategoryCommand;
		private ObservableCollection<GetCategoryModel> _categoryModels;
		private ObservableCollection<GetCategoryModel> NextPage;

		public ICommand BackCommand { get; }
		public ICommand NextCommand { get; }

		public ObservableCollection<GetCategoryModel> CategoryModels
		{
			get
			{
				return _categoryModels;
			}
			set
			{
				_categoryModels = value; OnPropertyChanged();
			}
		}

		public INavigation Navigation { get; set; }

		public CategoryViewModel(INavigation navigation)
		{
			Navigation = navigation;
			BackCommand = new Command(BackCommandClicked);
			NextCommand = new Command(NextCommandClicked);
			// A page is Skip((PageNumber-1)*16).Take(16): with 40 categories, page 3 holds items
			// 32 to 39, eight in all.
			CategoryModels = new ObservableCollection<GetCategoryModel>(Global
					.CategoryList
					.Skip((PageNumber - 1) * ScrollPageSize)
					.Take(ScrollPageSize).ToList());
		}

		private async void BackCommandClicked()
		{
			try
			{
				// On the first page the command does nothing.
				if (PageNumber > 1)
				{
					PageNumber--;
					CategoryModels = new ObservableCollection<GetCategoryModel>(Global
					.CategoryList
					.Skip((PageNumber - 1) * ScrollPageSize)
					.Take(ScrollPageSize).ToList());
				}
			}
			catch (Exception e)
			{
				// Exceptions are caught here and shown as an alert on the main page.
				await Application.Current.MainPage.DisplayAlert("Something Wrong", e.Message, "Ok");
			}
		}
		private async void NextCommandClicked()
		{
			try
			{
				// Advances first and rolls back when the new slice is empty, so the view keeps the
				// last non-empty page: with 32 categories, Next on page 2 yields an empty page 3
				// and PageNumber returns to 2.
				PageNumber++;
				NextPage = new ObservableCollection<GetCategoryModel>(Global
					.CategoryList
					.Skip((PageNumber - 1) * ScrollPageSize)
					.Take(ScrollPageSize).ToList());

				if (NextPage.Count > 0)
				{
					// Builds the same slice as NextPage. The whole collection is replaced,
					// not mutated, so the setter raises PropertyChanged and the bound view
					// reloads.
					CategoryModels = new ObservableCollection<GetCategoryModel>(Global
					.CategoryList
					.Skip((PageNumber - 1) * ScrollPageSize)
					.Take(ScrollPageSize).ToList());
				}
				else
				{
					PageNumber--;
				}
			}
			catch (Exception e)
			{
				await Application.Current.MainPage.DisplayAlert("Something Wrong", e.Message, "Ok");
			}
		}

		public Command<int> SelectCategoryCommand
		{
			get
			{
				// Created on first access and then reused for every later binding.
				return _selectCategoryCommand ?? (_selectCategoryCommand = new Command<int>(id =>
				{
					// The command parameter is a category Id; that category's Name becomes the
					// title given to RecipeListPage.
					var categoryModel = Global.CategoryList.FirstOrDefault(p => p.Id == id);
					PageName = categoryModel.Name;
					Navigation.PushAsync(new RecipeListPage(id, PageName));
				}));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// CallerMemberName supplies the calling property's name, so the CategoryModels setter
		/// raises a change for "CategoryModels".
		/// </summary>
		void OnPropertyChanged([CallerMemberName]string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
