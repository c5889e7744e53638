using SelraRa.Helpers;
using SelraRa.Services.Interface;
using SelraRa.Views.Settings.EssentialSettings;
using SelraRa.ViewModels.Settings;
using Beldavo.Common.Db;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        private bool firstLoad;

        SettingsPageModel viewModel;

        public SettingsPage()
        {
            InitializeComponent();
            firstLoad = true;

            BindingContext = viewModel = new SettingsPageModel();
            NavigationPage.SetBackButtonTitle(this, string.Empty);

            viewModel.LoadItems();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!firstLoad)
            {
                viewModel.LoadItems();
            }

            firstLoad = false;
        }
    }
}
