/*
 * Code-behind for a content view whose XAML markup is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.News.TabletTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsNotificationTabletTemplate : Xamarin.Forms.ContentView
    {
        public NewsNotificationTabletTemplate()
        {
            // Builds the XAML layout; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
