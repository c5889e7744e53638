/*
 * Page for one podcast item. It builds a PodcastPageModel from the given cell and binds to it,
 * then calls Load each time the page appears and Unload each time it disappears, so loading can
 * run again when the page reappears.
 */
using SelraRa.ViewModels.News.Items;
using SelraRa.ViewModels.Podcasts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.Podcasts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PodcastPage : ContentPage
    {
        PodcastPageModel viewModel;

        public PodcastPage(NewsItemViewPodcastModel podcastCell)
        {
            InitializeComponent();

            BindingContext = viewModel = new PodcastPageModel(podcastCell);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.Load();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            viewModel.Unload();
        }
    }
}
