/*
 * Shows a vertical list of diagnostic text labels, each bound by property name to the page's
 * binding context, followed by a fixed "Reload manifest" label whose tap runs a bound command. The
 * labels carry no source of their own, so their values come from the BindingContext the layout
 * inherits from the page.
 */
using SelraRa.ViewModels.Settings.AppInfo;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Device = Xamarin.Forms.Device;
using TapGestureRecognizer = Xamarin.Forms.TapGestureRecognizer;

namespace SelraRa.Views.Settings.AppInfo
{
    public partial class SettingsAppInfoPage
    {
        #region -- Xamarin.Forms setup --

        /// <summary>
        /// The labels only show values after the layout is attached to a page whose BindingContext
        /// has these properties. A missing property leaves its label blank.
        /// </summary>
        private View CreateAppInfoDetailsLayout()
        {
            var layout = new StackLayout();

            // Labels appear top to bottom in the order they are added.
            layout.Children.Add(CreateBoundLabel(nameof(SettingsAppInfoPageModel.SubscriptionCustomerRegistrationId)));
            layout.Children.Add(CreateBoundLabel(nameof(SettingsAppInfoPageModel.SubscriptionVisitsCounter)));
            layout.Children.Add(CreateBoundLabel(nameof(SettingsAppInfoPageModel.RateAppIsEnabled)));
            layout.Children.Add(CreateBoundLabel(nameof(SettingsAppInfoPageModel.RateAppVisits)));
            layout.Children.Add(CreateBoundLabel(nameof(SettingsAppInfoPageModel.RateAppCrashFree)));
            layout.Children.Add(CreateBoundLabel(nameof(SettingsAppInfoPageModel.TrackingConsentIsEnabled)));
            layout.Children.Add(CreateBoundLabel(nameof(SettingsAppInfoPageModel.TrackingConsentCurrentStatus)));
            layout.Children.Add(CreateBoundLabel(nameof(SettingsAppInfoPageModel.TrackingConsentRequestedInfo)));
            layout.Children.Add(CreateBoundLabel(nameof(SettingsAppInfoPageModel.TrackingConsentAskAgainInfo)));
            layout.Children.Add(CreateBoundLabel(nameof(SettingsAppInfoPageModel.AppLinksEnabled)));

            var reloadManifestLabel = new Label { Text = "Reload manifest" };
            var reloadManifestTap = new TapGestureRecognizer();
            // The tap runs whatever command the context exposes under this name. Only the action
            // is bound; the label text stays fixed.
            reloadManifestTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SettingsAppInfoPageModel.ReloadManifestClicked));
            reloadManifestLabel.GestureRecognizers.Add(reloadManifestTap);
            layout.Children.Add(reloadManifestLabel);

            return layout;
        }

        #endregion

        #region -- Private helper methods --

        private static Label CreateBoundLabel(string propertyName)
        {
            var label = new Label();
            // A binding with only a path reads from the inherited BindingContext.
            label.SetBinding(Label.TextProperty, propertyName);
            return label;
        }

        #endregion
    }
}
