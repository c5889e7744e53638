/*
 * Builds the reset-password page and binds its XAML to a view model seeded with the given email.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using SelraRa.ViewModels.Subscriptions;

namespace SelraRa.Views.Subscriptions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPasswordPage : ContentPage
    {
	    private ResetPasswordPageModel viewModel;
		public ResetPasswordPage(string defaultEmail)
        {
            InitializeComponent();
            // The field and BindingContext share one model instance, so code-behind and bindings
            // see the same state.
            BindingContext = viewModel = new ResetPasswordPageModel(defaultEmail);
        }
    }
}
