/*
 * Code-behind for a Xamarin.Forms view whose whole layout is declared in its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoInternetConnectionView : ContentView
    {
        public NoInternetConnectionView()
        {
            // Builds the XAML-declared children; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
