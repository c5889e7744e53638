/*
 * Code-behind for a Xamarin.Forms content view whose layout comes from compiled XAML.
 */
namespace SelraRa.Views.News.PhoneTemplates {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class PodcastFullPhoneTemplate : global::Xamarin.Forms.ContentView {
        public PodcastFullPhoneTemplate() {
            // Builds the child elements declared in XAML; without it the view stays empty.
            InitializeComponent();
        }
    }
}
