/*
 * Code-behind for a content view whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.News.TabletTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TitleTabletTemplate : ContentView
    {
        public TitleTabletTemplate()
        {
            // Builds the child elements defined in the XAML.
            InitializeComponent();
        }
    }
}
