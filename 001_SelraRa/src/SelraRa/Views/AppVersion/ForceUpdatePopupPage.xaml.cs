/*
 * Builds a popup page from its compiled XAML and binds it to a new ForceUpdatePopupPageModel, so
 * the markup's bindings resolve against that model.
 */
using SelraRa.ViewModels.AppVersion;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.AppVersion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForceUpdatePopupPage : PopupPage
    {
        public ForceUpdatePopupPage()
        {
            InitializeComponent();
            
            // Each page instance creates its own model, not shared with other pages.
            this.BindingContext = new ForceUpdatePopupPageModel();
        }
    }
}
