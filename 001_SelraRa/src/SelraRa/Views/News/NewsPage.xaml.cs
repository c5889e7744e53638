/*
 * Forwards the page's lifecycle and navigation requests to a NewsPageModel, built with the page's
 * Navigation and its carousel, which loads on appearing and unloads on disappearing.
 */
using System;
using PanCardView;
using SelraRa.Models.Database.Sections;
using SelraRa.Framework.Controls.TabView;
using SelraRa.ViewModels.News;
using SelraRa.ViewModels.Sections;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.News
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsPage : ContentPage
    {
        private NewsPageModel viewModel;

        public NewsPage
            ()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because SectionsCarouselView is only set once the
            // XAML is loaded; the same model also serves as the binding context.
            BindingContext = viewModel = new NewsPageModel(Navigation, SectionsCarouselView);
            
        }

        public PanCardView.CarouselView SectionsCarouselViewControl { get { return SectionsCarouselView; } }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            viewModel.Load();
            // Load runs synchronously first, and control returns to the framework once
            // LoadSections is awaited.
            await viewModel.LoadSections(false);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Matches the Load in OnAppearing, so each appearance has its own unload.
            viewModel.Unload();
        }

        public async System.Threading.Tasks.Task ResetView()
        {
            await viewModel.ResetView();
        }

        public async System.Threading.Tasks.Task GoToSection(String name)
        {
            await viewModel.GoToSection(name);
        }

        public void GoToTopStories()
        {
            viewModel.GoToTopStories();
        }

        public async System.Threading.Tasks.Task GoToSubsection(SectionsCellViewModel cell)
        {
            await viewModel.GoToSubsection(cell);
        }
    }
}
