/*
 * Code-behind for a XAML-compiled content view; its constructor only builds the visual tree
 * declared in markup.
 */
using SelraRa.ViewModels.News;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.News.TabletTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PodcastTabletTemplate : ContentView
    {
        public PodcastTabletTemplate()
        {
            // Creates the XAML-declared children; without this call the view renders empty.
            InitializeComponent();
        }
    }
}
