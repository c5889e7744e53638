using CMP.ViewModel;
using SelraRa.Framework.CacheManagers;
using SelraRa.Framework.Config;
using SelraRa.Framework.Controls.CustomTabbedView;
using SelraRa.Framework.Dependencey;
using SelraRa.Framework.Extensions;
using SelraRa.Models;
using SelraRa.Resx;
using SelraRa.ViewModels.MainTab;
using SelraRa.ViewModels.Sections;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.Sections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SectionsPage : ContentPage, IActivePage
    {
    }
}
