/*
 * Code-behind for a content view whose layout is declared in precompiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.News.TabletTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsBigTabletTemplate : ContentView
    {
        public NewsBigTabletTemplate()
        {
            // Builds the XAML-declared children; without this call the view renders empty.
            InitializeComponent();
        }
    }
}
