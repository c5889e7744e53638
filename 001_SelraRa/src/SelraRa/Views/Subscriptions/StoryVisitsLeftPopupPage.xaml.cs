/*
 * Popup page code-behind that loads its compiled XAML layout, then binds it to a freshly created
 * StoryVisitsLeftPopupPageModel.
 */
using SelraRa.ViewModels.Subscriptions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.Subscriptions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StoryVisitsLeftPopupPage : PopupPage
    {
        public StoryVisitsLeftPopupPage ()
		{
			InitializeComponent ();

            // Each page instance creates its own view model, so no binding state is shared between
            // separately opened popups.
            this.BindingContext = new StoryVisitsLeftPopupPageModel();
        }
    }
}
