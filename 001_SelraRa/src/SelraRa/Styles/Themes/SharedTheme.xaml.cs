/*
 * Builds a shared resource dictionary whose XAML is compiled ahead of time and loaded when
 * constructed.
 */
using SelraRa.Framework.Views.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SharedTheme : ResourceDictionary
    {
        public SharedTheme()
        {
            // Loads the XAML-declared resources; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
