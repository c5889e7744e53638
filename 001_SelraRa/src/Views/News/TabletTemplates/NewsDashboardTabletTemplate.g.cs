#pragma warning disable 108 // new keyword hiding
#pragma warning disable 114 // new keyword hiding
namespace SelraRa.Views.News.TabletTemplates
{
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\News\\TabletTemplates\\NewsDashboardTabletTemplate.xaml")]
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class NewsDashboardTabletTemplate : global::Xamarin.Forms.ContentView
    {
        
        private void InitializeComponent()
        {
            this.__InitComponentRuntime();
        }

        private void __InitComponentRuntime()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml<NewsDashboardTabletTemplate>(this, typeof(NewsDashboardTabletTemplate));
        }
    }
}
