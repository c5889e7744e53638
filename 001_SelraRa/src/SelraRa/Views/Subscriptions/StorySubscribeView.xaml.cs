/*
 * Code-behind for a Xamarin.Forms content view whose layout is compiled from XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace SelraRa.Views.Subscriptions
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StorySubscribeView : ContentView
	{
		public StorySubscribeView()
		{
			// Builds the content declared in the view's XAML.
			InitializeComponent();
		}
	}
}
