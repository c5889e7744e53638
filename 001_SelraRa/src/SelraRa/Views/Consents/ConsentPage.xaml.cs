/*
 * Shows a consent page bound to a new page model, which is asked to load its data during
 * construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SelraRa.ViewModels.Consents;

namespace SelraRa.Views.Consents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsentPage : ContentPage
    {
        private ConsentPageModel viewModel;
        public ConsentPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new ConsentPageModel();

            viewModel.LoadData();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the device back button cannot
            // dismiss this page.
            return true;
        }
    }
}
