/*
 * Builds the experimental-flags settings page, binds it to a new view model and asks that model to
 * load its data.
 */
using SelraRa.ViewModels.Settings.AppInfo;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.Settings.AppInfo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsAppInfoExperimentalFlagsPage : ContentPage
    {
        readonly SettingsAppInfoExperimentalFlagsPageModel viewModel;

        public SettingsAppInfoExperimentalFlagsPage()
        {
            InitializeComponent();

            // The field and BindingContext hold the same instance, so the XAML bindings observe
            // the model that LoadData fills.
            BindingContext = viewModel = new SettingsAppInfoExperimentalFlagsPageModel();

            viewModel.LoadData();
        }
    }
}
