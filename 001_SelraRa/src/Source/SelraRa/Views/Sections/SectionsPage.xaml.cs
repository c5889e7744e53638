using SelraRa.Framework.Controls.CustomTabbedView;
using SelraRa.Resources;
using SelraRa.ViewModels.Sections;
using MvvmHelpers;
using PanCardView.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.Sections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SectionsPage : ContentPage, IActivePage
    {
        public SectionsPage()
        {
            InitializeComponent();
        }
    }
}
