/*
 * Code-behind for a Xamarin.Forms view whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.News.TabletTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Superdash2TabletTemplate : Xamarin.Forms.ContentView
    {
        public Superdash2TabletTemplate()
        {
            // Builds the children declared in XAML; named elements are unusable before this call.
            this.InitializeComponent();
        }
    }
}
