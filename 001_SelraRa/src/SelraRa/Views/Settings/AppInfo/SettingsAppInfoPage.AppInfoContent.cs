/*
 * Builds the app-info settings screen in code as one vertical StackLayout and adds it to the
 * AppInfoHost container. Every value and command is bound by property name to
 * SettingsAppInfoPageModel, so data flows from whatever BindingContext the page and its children
 * inherit. BuildAppInfoContent adds the controls in display order, using AddRow for each caption
 * and value pair. It finishes with the layout from CreateAppInfoDetailsLayout, and only then
 * attaches the whole tree to the page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelraRa.ViewModels.Settings.AppInfo;

namespace SelraRa.Views.Settings.AppInfo
{
    public partial class SettingsAppInfoPage : ContentPage
    {
        private void BuildAppInfoContent()
        {
            // The page title is bound rather than set, so it follows the model's Title whenever
            // that property changes.
            SetBinding(TitleProperty, nameof(SettingsAppInfoPageModel.Title));

            var layout = new StackLayout { Padding = new Thickness(16), Spacing = 8 };

            // The copy button comes first, above every row. Its action is whatever command the
            // model exposes, and nothing here handles the click.
            var copyButton = new Button { Text = "Copy to clipboard" };
            copyButton.SetBinding(Button.CommandProperty, nameof(SettingsAppInfoPageModel.CopyToClipboardClicked));
            layout.Children.Add(copyButton);

            // Each nameof path is checked at compile time, so renaming a model property breaks the
            // build instead of silently leaving a label blank.
            AddRow(layout, "App name", nameof(SettingsAppInfoPageModel.AppName));
            AddRow(layout, "App platform", nameof(SettingsAppInfoPageModel.AppPlatform));
            AddRow(layout, "App version", nameof(SettingsAppInfoPageModel.AppVersion));

            layout.Children.Add(new Label { Text = "Test configuration", FontAttributes = FontAttributes.Bold });
            var testConfigurationSwitch = new Switch { StyleId = "TestConfiguration" };
            // The Switch.IsToggled binding defaults to two-way in Xamarin.Forms, so flipping the
            // switch writes TestConfiguration back to the model.
            testConfigurationSwitch.SetBinding(Switch.IsToggledProperty, nameof(SettingsAppInfoPageModel.TestConfiguration));
            layout.Children.Add(testConfigurationSwitch);

            // This nested layout's visibility binds to the same TestConfiguration value as the
            // switch, so toggling it on reveals the two diagnostic buttons and toggling it off
            // hides them.
            var testSection = new StackLayout { Spacing = 8 };
            testSection.SetBinding(IsVisibleProperty, nameof(SettingsAppInfoPageModel.TestConfiguration));

            var experimentalFlagsButton = new Button { Text = "Experimental flags" };
            experimentalFlagsButton.SetBinding(Button.CommandProperty, nameof(SettingsAppInfoPageModel.OpenExperimentalFlagsClicked));
            testSection.Children.Add(experimentalFlagsButton);

            var errorsButton = new Button { Text = "Errors" };
            errorsButton.SetBinding(Button.CommandProperty, nameof(SettingsAppInfoPageModel.OpenErrorsClicked));
            testSection.Children.Add(errorsButton);

            layout.Children.Add(testSection);

            AddRow(layout, "Manifest version", nameof(SettingsAppInfoPageModel.ManifestVersion));

            AddRow(layout, "Device model", nameof(SettingsAppInfoPageModel.DeviceModel));
            AddRow(layout, "Device manufacturer", nameof(SettingsAppInfoPageModel.DeviceManufacturer));
            AddRow(layout, "Device platform", nameof(SettingsAppInfoPageModel.DevicePlatform));
            AddRow(layout, "System version", nameof(SettingsAppInfoPageModel.DeviceSystemVersion));
            AddRow(layout, "Device idiom", nameof(SettingsAppInfoPageModel.DeviceIdiom));
            AddRow(layout, "Device type", nameof(SettingsAppInfoPageModel.DeviceType));

            AddRow(layout, "Notifications enabled", nameof(SettingsAppInfoPageModel.NotificationsEnabledInSettings));
            AddRow(layout, "Notifications device id", nameof(SettingsAppInfoPageModel.NotificationsDeviceId));
            AddRow(layout, "Notifications segments", nameof(SettingsAppInfoPageModel.NotificationsSegments));

            AddRow(layout, "OneTrust status", nameof(SettingsAppInfoPageModel.OneTrustStatus));
            AddRow(layout, "OneTrust reconsent number", nameof(SettingsAppInfoPageModel.OneTrustReconsentNumber));
            AddRow(layout, "OneTrust version", nameof(SettingsAppInfoPageModel.OneTrustVersion));
            AddRow(layout, "OneTrust subject id", nameof(SettingsAppInfoPageModel.OneTrustSubjectId));
            AddRow(layout, "OneTrust consent details", nameof(SettingsAppInfoPageModel.OneTrustConsentDetails));
            AddRow(layout, "OneTrust TC string", nameof(SettingsAppInfoPageModel.OneTrustTcString));
            AddRow(layout, "OneTrust webview JS", nameof(SettingsAppInfoPageModel.OneTrustWebviewJs));

            AddRow(layout, "Subscription enabled", nameof(SettingsAppInfoPageModel.SubscriptionEnabled));
            AddRow(layout, "Subscription type", nameof(SettingsAppInfoPageModel.SubscriptionType));
            AddRow(layout, "Subscription relogin number", nameof(SettingsAppInfoPageModel.SubscriptionReloginNumber));
            AddRow(layout, "Logged in", nameof(SettingsAppInfoPageModel.SubscriptionIsLoggedIn));
            AddRow(layout, "Subscribed", nameof(SettingsAppInfoPageModel.SubscriptionIsSubscribed));
            AddRow(layout, "Customer registration id", nameof(SettingsAppInfoPageModel.SubscriptionCustomerRegistrationId));

            // The details layout is appended last, so it appears below the customer registration
            // id row.
            layout.Children.Add(CreateAppInfoDetailsLayout());
            // The tree is attached to the host only after it is fully built, so the host receives
            // the finished layout in a single add.
            AppInfoHost.Children.Add(layout);
        }

        /// <summary>
        /// Adds two labels per call, a bold caption followed by a value label. The value label has
        /// no source of its own, so its binding resolves against the BindingContext inherited from
        /// the layout.
        /// </summary>
        private static void AddRow(StackLayout layout, string caption, string path)
        {
            layout.Children.Add(new Label { Text = caption, FontAttributes = FontAttributes.Bold });

            var value = new Label();
            value.SetBinding(Label.TextProperty, path);
            layout.Children.Add(value);
        }
    }
}
