/*
 * A tablet content view with no code logic; its layout comes entirely from the paired XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.News.TabletTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SponsoredNewsTabletTemplate : ContentView
    {
        public SponsoredNewsTabletTemplate()
        {
            // Builds the XAML-declared elements, which the XamlCompilation attribute has compiled
            // at build time.
            InitializeComponent();
        }
    }
}
