/*
 * A content view whose whole layout comes from compiled XAML, with no logic in code-behind.
 */
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.News.TabletTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Superdash5TabletTemplate : ContentView
    {
        public Superdash5TabletTemplate()
        {
            // Builds the content declared in XAML; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
