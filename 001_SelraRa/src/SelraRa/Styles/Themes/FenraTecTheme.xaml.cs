/*
 * Code-behind for a compiled XAML resource dictionary; the constructor loads its resources from
 * the matching markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FenraTecTheme : ResourceDictionary
    {
        public FenraTecTheme()
        {
            InitializeComponent();
        }
    }
}
