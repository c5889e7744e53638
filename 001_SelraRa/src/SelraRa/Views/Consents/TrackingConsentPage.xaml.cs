/*
 * Shows a XAML-compiled page whose bindings come from a TrackingConsentPageModel built from the
 * askAgain flag and completion callback.
 */
using SelraRa.ViewModels.Consents;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.Consents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrackingConsentPage : ContentPage
    {
        public TrackingConsentPage(bool askAgain, System.Action completedAction)
        {
            InitializeComponent();
            // Set after InitializeComponent, so the XAML elements exist when their bindings
            // resolve.
            BindingContext = new TrackingConsentPageModel(askAgain, completedAction);
        }
    }
}
