/*
 * Defines a popup page built from compiled XAML, whose cancel handler closes it.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.Podcasts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PodcastFullPlayerSubscribeView : PopupPage
    {
        public PodcastFullPlayerSubscribeView()
        {
            InitializeComponent();
        }

        private void CancelClicked(object sender, System.EventArgs e)
        {
            // PopAsync removes the topmost popup, which is this page while it is shown, and the
            // returned task is not awaited.
            PopupNavigation.Instance.PopAsync();
        }
    }
}
