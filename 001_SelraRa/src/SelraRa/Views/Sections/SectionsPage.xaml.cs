/*
 * Loads sections through a view model each time the page's tab appears, and on the first
 * appearance subscribes to the manifest service's reload event so later reloads trigger a load
 * with true. Tapping a list row runs the view model's selection command and then clears the row's
 * selection.
 */
using SelraRa.Services.Manifests;
using SelraRa.ViewModels.Sections;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using SelraRa.Framework.Controls.CustomTabbedView;
namespace SelraRa.Views.Sections
{
    public partial class SectionsPage : ContentPage, IActivePage
    {
        SectionsPageViewModel viewModel;
        /// <summary>
        /// Guards the subscription so the handler is added only once, on the first TabAppearing.
        /// </summary>
        bool appeared;

        public SectionsPage()
        {
            InitializeComponent();
            appeared = false;

            BindingContext = this.viewModel = new SectionsPageViewModel(Navigation);
        }

        public async void TabAppearing() {
            if(!appeared)
            {
                ManifestService.ReloadEvent += ManifestService_ReloadEvent;
                appeared = true;
            }
            // Runs on every appearance with false, while the reload handler passes true.
            await viewModel.LoadSections(false);
        }

        private async void ManifestService_ReloadEvent(object sender, EventArgs e)
        {
            await viewModel.LoadSections(true);
        }

        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // don't do anything if we just de-selected the row
            if (e.SelectedItem != null)
            {
                // do something with the selection
                viewModel.ItemSelected.Execute(e.SelectedItem);
                // de-select the row
                ((ListView)sender).SelectedItem = null;
            }
        }
    }
}
