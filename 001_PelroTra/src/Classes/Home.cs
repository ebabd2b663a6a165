/*
 * Builds the tabbed root page with category and latest-post tabs, each wrapped in its own
 * NavigationPage with an icon. The back button is intercepted, so it either shows a like popup or
 * closes the app.
 */
using Xamarin.Forms;
using PelroTra.Views;
using Rg.Plugins.Popup.Services;
using PelroTra.Views.PopUps;
using Xamarin.Essentials;

namespace PelroTra.Classes
{
	public class Home : TabbedPage
	{
		private void AddTab(Page page, bool inNav, string icon = null)
		{
			if (inNav)
			{
				var p = new NavigationPage(page);
				if (icon != null)
				{
					p.IconImageSource = icon;
				}
				Children.Add(p);
			}
			else
			{
				Children.Add(page);
			}
		}

        public Home()
		{
			NavigationPage.SetHasNavigationBar(this, false);
			SelectedTabColor = Color.FromHex("#a2560c");
			UnselectedTabColor = Color.FromHex("#ffffff");

			var category = new Category
			{
				PushPage = page =>
				{
					// Pushes onto the tabbed page's own navigation, not the tab's NavigationPage;
					// the returned task is not awaited.
					Navigation.PushAsync(page, true);
				}
			};
			AddTab(category, true, "CategoryIcon.png");

			var latestPost = new Latest
			{
				PushPage = page =>
				{
					Navigation.PushAsync(page, true);
				}
			};
			AddTab(latestPost, true, "LatestIcon.png");
		}

		protected override bool OnBackButtonPressed()
		{
            var like = DependencyService.Get<ISQLite>().GetAppLike();
            // The popup appears only when the user hasn't opted out and the like count is at least
            // 6; 5 closes the app.
            if (like.IsNeverShow == false && like.LikeCount >= 6)
            {
                PopupNavigation.Instance.PushAsync(new LikeAppPopUp());
            }
            else
            {
                DependencyService.Get<IAndroidMethods>().CloseAppWithToast();
            }

			// Returning true consumes the press, so the default back action never runs.
			return true;
		}


	}
}
