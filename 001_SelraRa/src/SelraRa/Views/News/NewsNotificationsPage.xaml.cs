/*
 * Content page whose tab-appearance hook from IActivePage points its embedded news view at the
 * notifications section and then reloads it.
 */
using SelraRa.Framework.Controls.CustomTabbedView;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.News
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsNotificationsPage : ContentPage, IActivePage
    {
        public NewsNotificationsPage()
        {
            InitializeComponent();
        }

        public async void TabAppearing()
        {
            base.OnAppearing();

            // The section is set before the load below, so it is already in place when LoadData
            // runs.
            NewsView.SectionName = "notifications";

            await NewsView.LoadData(null, false);
        }
    }
}
