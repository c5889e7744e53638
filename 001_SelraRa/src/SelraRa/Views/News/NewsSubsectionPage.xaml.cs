/*
 * Shows one subsection's news. The constructor copies the cell's title and section name, and each
 * appearance reloads NewsView with this page's Navigation and false.
 */
using SelraRa.ViewModels.Sections;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.News
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsSubsectionPage : ContentPage
    {
        public NewsSubsectionPage(SectionsCellViewModel cell)
        {
            InitializeComponent();

            Title = cell.SectionTitle;
            NewsView.SectionName = cell.Name;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await NewsView.LoadData(Navigation, false);
        }
    }
}
