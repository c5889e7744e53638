using SelraRa.ViewModels.Settings;
using Xamarin.Essentials;
using Xamarin.Forms;
using static SelraRa.Helpers.AppLanguageHelper;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
    }
}
