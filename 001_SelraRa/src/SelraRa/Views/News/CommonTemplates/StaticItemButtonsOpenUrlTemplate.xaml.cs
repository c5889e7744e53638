/*
 * Code-behind for a content view whose layout is declared in compiled XAML; it adds no logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.News.CommonTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StaticItemButtonsOpenUrlTemplate : ContentView
    {
		public StaticItemButtonsOpenUrlTemplate()
		{
			// Builds the controls declared in the paired XAML; without this call the view stays
			// empty.
			InitializeComponent();
		}
    }
}
