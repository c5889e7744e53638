/*
 * Xamarin.Forms content view whose layout comes entirely from its compiled XAML, built by the
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.News
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NewsNotificationsEmptyView : ContentView
    {
        public NewsNotificationsEmptyView()
		{
			InitializeComponent();
		}
	}
}
