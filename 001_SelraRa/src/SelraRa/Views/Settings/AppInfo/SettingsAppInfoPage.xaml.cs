/*
 * Settings page for app information: it binds to a view model loaded at construction, and its
 * buttons open the store listing, compose an email or launch a link from Constants.
 */
using SelraRa.Infrastructure;
using SelraRa.ViewModels.Settings.AppInfo;
using Plugin.LatestVersion;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.Settings.AppInfo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SettingsAppInfoPage : ContentPage
	{
		SettingsAppInfoPageModel viewModel;
		
		public SettingsAppInfoPage()
		{
			InitializeComponent();
			BuildAppInfoContent();
			NavigationPage.SetBackButtonTitle(this, string.Empty);

			// The same instance is kept in the field so the email handler can read the app name
			// and version from it.
			BindingContext = viewModel = new SettingsAppInfoPageModel();
			viewModel.LoadData();
		}

		async void OnGetLatestVersionButtonClicked(object sender, EventArgs e)
		{
			await CrossLatestVersion.Current.OpenAppInStore();
		}

		async void OnEmailUsButtonClicked(object sender, EventArgs e)
		{
			try
			{
				// The subject is the app name and version joined by one space, and no recipient is
				// set.
				await Email.ComposeAsync(new EmailMessage { Subject = $"{viewModel.AppName} {viewModel.AppVersion}" });
			}
			catch (FeatureNotSupportedException)
			{
				// Email is not supported on this device
			}
		}

		async void OnGitHubButtonClicked(object sender, EventArgs e)
		{
			await Launcher.OpenAsync(Constants.App_AppLinkUrl);
		}
	}
}
