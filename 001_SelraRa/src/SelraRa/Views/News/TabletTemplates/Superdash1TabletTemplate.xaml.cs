/*
 * Code-behind for a XAML-defined content view, compiled at build time, that only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.News.TabletTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Superdash1TabletTemplate : ContentView
    {
        public Superdash1TabletTemplate()
        {
            // Builds the child elements from the paired XAML; without this call the view stays
            // empty.
            InitializeComponent();
        }
    }
}
