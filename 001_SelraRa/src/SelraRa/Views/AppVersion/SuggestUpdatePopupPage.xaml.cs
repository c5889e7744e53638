/*
 * Popup page code-behind that loads its compiled XAML layout, then binds it to a new
 * update-suggestion view model.
 */
using SelraRa.ViewModels.AppVersion;

using Rg.Plugins.Popup.Pages;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.AppVersion
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SuggestUpdatePopupPage : PopupPage
	{
		public SuggestUpdatePopupPage()
		{
			InitializeComponent();
			// Each page instance gets its own model, and the XAML bindings resolve against it once
			// it is assigned.
			BindingContext = new SuggestUpdatePopupPageModel();
		}
	}
}
