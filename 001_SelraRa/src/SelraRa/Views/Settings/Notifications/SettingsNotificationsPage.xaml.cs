/*
 * Shows notification settings bound to a page model, reloading its data each time the page appears
 * and, while visible only, whenever the app raises its reload event.
 */
using SelraRa.ViewModels.Settings.Notifications;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.Settings.Notifications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsNotificationsPage : ContentPage
    {
        private SettingsNotificationsPageModel viewModel;

        public SettingsNotificationsPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new SettingsNotificationsPageModel();
        }

        #region Inherited Methods
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Subscribed here and removed in OnDisappearing, so the reload event reaches this page
            // only while it is on screen.
            App.ReloadCurrentViewEvent += reloadCurrentView;
            viewModel.LoadNotificationData();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            App.ReloadCurrentViewEvent -= reloadCurrentView;
        }
        #endregion

        #region Private Helpers


        /// <summary>
        /// Lets an app-wide reload request refresh the same model the page is bound to.
        /// </summary>
        private void reloadCurrentView(object sender, System.EventArgs e) => viewModel.LoadNotificationData();
        #endregion
    }
}
