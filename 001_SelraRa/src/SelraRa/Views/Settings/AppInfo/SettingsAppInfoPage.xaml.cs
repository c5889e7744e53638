using SelraRa.ViewModels.Settings.AppInfo;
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
			NavigationPage.SetBackButtonTitle(this, string.Empty);

			BindingContext = viewModel = new SettingsAppInfoPageModel();
			viewModel.LoadData();
		}
	}
}
