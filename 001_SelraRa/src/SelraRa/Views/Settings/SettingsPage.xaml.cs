/*
 * Sets up the settings page's templates and view model, loads its items once at construction and
 * reloads them each time the page appears again.
 */
using SelraRa.ViewModels.Settings;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        /// <summary>
        /// True until the first OnAppearing, so the load done in the constructor isn't repeated on
        /// the page's first showing.
        /// </summary>
        private bool firstLoad;

        SettingsPageModel viewModel;

        public SettingsPage()
        {
            InitializeComponent();
            ((SettingsGroupItemDataTemplateSelector)Resources["TemplateSelector"]).UserNotLoggedInTemplate = new DataTemplate(LoadDataTemplate);
            BindableLayout.SetItemTemplate(GroupsLayout, new DataTemplate(CreateSettingsGroupView));
            firstLoad = true;

            BindingContext = viewModel = new SettingsPageModel();
            NavigationPage.SetBackButtonTitle(this, string.Empty);

            viewModel.LoadItems();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Only appearances after the first reload the items.
            if (!firstLoad)
            {
                viewModel.LoadItems();
            }

            firstLoad = false;
        }
    }
}
