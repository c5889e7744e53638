/*
 * Defines a Xamarin.Forms content view whose layout is declared in XAML and compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.News.TabletTemplates {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Superdash3TabletTemplate : ContentView {
		public Superdash3TabletTemplate () {
			// Builds the XAML-declared children; without this call the view shows nothing.
			InitializeComponent ();
		}
	}
}
