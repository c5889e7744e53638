/*
 * Page that reloads its NewsView each time it appears, on normal page appearance and when
 * TabAppearing is called, which first switches the section to bookmarks.
 */
using System;
using SelraRa.Framework.Controls.CustomTabbedView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.News
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsBookmarksPage : ContentPage, IActivePage
    {
        public NewsBookmarksPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await NewsView.LoadData(null, false);
        }

        public async void TabAppearing()
        {
            // Set before the load so that the LoadData call below runs with this section name.
            NewsView.SectionName = "bookmarks";
            await NewsView.LoadData(null, false);
        }
    }
}
