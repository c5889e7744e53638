/*
 * Modal popup page built from its compiled XAML that the back button cannot close.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;

namespace SelraRa.Views.Common
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WaitPopup : Rg.Plugins.Popup.Pages.PopupPage
	{
		public WaitPopup()
		{
			InitializeComponent();
		}
        protected override bool OnBackButtonPressed()
        {
            // True marks the press handled.
            return true;
        }
    }
}
