/*
 * Xamarin.Forms ContentView code-behind whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.News.PhoneTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsNotificationPhoneTemplate : ContentView
    {
        public NewsNotificationPhoneTemplate()
        {
            // Builds the XAML-defined children; named elements are null before this call.
            InitializeComponent();
        }
    }
}
