/*
 * Code-behind for a ContentView whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.News.PhoneTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsNormalPhoneTemplate : ContentView
    {
        public NewsNormalPhoneTemplate()
        {
            // Builds the child elements from the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
