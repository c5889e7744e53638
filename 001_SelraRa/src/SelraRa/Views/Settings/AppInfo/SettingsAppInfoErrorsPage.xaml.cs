/*
 * Shows a Xamarin.Forms page that builds its own view model, binds to it, and has it load data
 * each time the page appears.
 */
using System;
using SelraRa.ViewModels.Settings.AppInfo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace SelraRa.Views.Settings.AppInfo
{
    [XamlCompilation ( XamlCompilationOptions.Compile )]
    public partial class SettingsAppInfoErrorsPage : ContentPage
    {
        private SettingsAppInfoErrorsPageModel viewModel;
        #region Constructors
        public SettingsAppInfoErrorsPage ()
        {
            this.InitializeComponent ();
            // The field and the binding context hold the same instance, so the loaded data reaches
            // the bound view.
            this.BindingContext = this.viewModel = new SettingsAppInfoErrorsPageModel ();
        }
        #endregion
        #region Lifecycle
        protected override async void OnAppearing ()
        {
            base.OnAppearing ();
            // Runs on every appearance, so data reloads after navigating back.
            await this.viewModel.LoadData ();
        }
        #endregion
    }
}
