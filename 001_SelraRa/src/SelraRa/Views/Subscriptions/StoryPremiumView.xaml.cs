/*
 * Code-behind that only loads its XAML layout, compiled at build time, when constructed.
 */
using SelraRa.ViewModels.Subscriptions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.Subscriptions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StoryPremiumView : ContentView
    {
        public StoryPremiumView()
        {
            // Without this call the controls declared in the XAML are never created.
            InitializeComponent();
        }
    }
}
