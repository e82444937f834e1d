using System.Reflection;
using Xamarin.Forms;
using PageApp;
using PageApp.Api;
using PageApp.Api.iTunes;
using PageApp.UI;
using PageApp.Xamarin;

namespace MobileApps {
	public class App : Application {
		public App() {

			// This is set first, before any page is built, so the store links that are created get
			// this tracking code.
			iTunes.TrackingCode = "mobileapps";
	      
			PageApp.PageApp.Design.BarColor = Color.LightGray;
			PageApp.PageApp.Design.BarTextColor = Color.Black;

			// The display flags are combined with |, so each cell takes the text-only icon,
			// two-line and centred styles together.
			PageApp.PageApp.Design.CellDisplay = Theme.CellDisplay.TextOnlyIcon | Theme.CellDisplay.TwoLine | Theme.CellDisplay.Center;
			
			// Init must run after the theme and tracking code are set and before Start builds the
			// menu, so the pages it creates can pick up those settings.
			PageApp.PageApp.Init(this, Assembly.GetExecutingAssembly());
			MainPage = PageApp.PageApp.Start(GetMenu()).Page;
		}

		public Item GetMenu() {

			// About App Store entity types
			// https://affiliate.itunes.apple.com/resources/documentation/linking-to-the-itunes-music-store/
			// software, ipadSoftware, macSoftware
			string entity = "software";

			var dataApps = new MasterItem("MobileApps");
			dataApps.Title = "Mobile Apps";

			// iTunes top apps
			dataApps.AddChild(new iTunesTop(iTunesTop.MEDIA_APPS, iTunesTop.TYPE_APPS, iTunesTop.FEED_APPS_TOP_FREE) {
				Title = "Top Free",
				Icon = "icons8_star.png"
			});

			dataApps.AddChild(new iTunesTop(iTunesTop.MEDIA_APPS, iTunesTop.TYPE_APPS, iTunesTop.FEED_APPS_TOP_PAID) {
				Title = "Top Paid",
				Icon = "icons8_dollar.png"
			});

			dataApps.AddChild(new iTunesSearch() {
				Title = "Search",
				Icon = "icons8_search.png",
				Entity = entity
			});

			// Setup for the Android and iOS based have black icons, so its going to be hard to view
			Item apps = PlatformUtilsInterface.IsAndroid() ? iTunes.AppGenres(entity) : iTunes.AppGenresIcons(entity);
			// Both genre lists get the same title and icon here, so the menu entry looks the same
			// on every platform.
			apps.Title = "Categories";
			apps.Icon = "icons8_bulleted_list.png";
			dataApps.AddChild(apps);

			dataApps.AddChild(new Thirteen32Publisher() {
				Title = "About",
				Icon = "icons8_info.png"
			});
			return dataApps;
		}


		protected override void OnStart() {
			// Handle when your app starts
		}

		protected override void OnSleep() {
			// Handle when your app sleeps
		}

		protected override void OnResume() {
			// Handle when your app resumes
		}
	}
}
