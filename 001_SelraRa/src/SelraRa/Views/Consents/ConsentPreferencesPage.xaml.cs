/*
 * Displays consent preferences, bound to a view model created and loaded during construction.
 */
using SelraRa.ViewModels.Consents;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.Consents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsentPreferencesPage : ContentPage
    {
        private ConsentPreferencesPageModel viewModel;

        public ConsentPreferencesPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new ConsentPreferencesPageModel();
            // LoadData runs after binding, filling the instance the XAML bindings read.
            viewModel.LoadData();
            
        }

        /// <summary>
        /// Returning false leaves default back navigation in place.
        /// </summary>
        protected override bool OnBackButtonPressed() => false;
    }
}
