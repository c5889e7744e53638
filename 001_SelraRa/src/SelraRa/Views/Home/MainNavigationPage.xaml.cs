/*
 * A Xamarin.Forms navigation page whose two constructors only pass through to NavigationPage's own
 * constructors.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainNavigationPage : NavigationPage
    {
        public MainNavigationPage() : base()
        {
        }

        /// <summary>
        /// The root page passed in starts the navigation stack.
        /// </summary>
        public MainNavigationPage(Page root) : base(root)
        {
        }
    }
}
