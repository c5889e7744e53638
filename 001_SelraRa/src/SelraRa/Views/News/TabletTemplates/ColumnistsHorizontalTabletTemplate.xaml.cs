/*
 * Code-behind for a Xamarin.Forms content view whose layout comes from XAML compiled at build
 * time.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.News.TabletTemplates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ColumnistsHorizontalTabletTemplate : ContentView
	{
		public ColumnistsHorizontalTabletTemplate()
		{
			// Builds the view's elements from its XAML.
			InitializeComponent ();
		}
	}
}
