/*
 * Shows a settings item in a web view, either loading its URL or rendering its inline HTML
 * depending on the item's type, with a progress bar shown while navigating. The consent service is
 * resolved in the constructor and asked to load its consent script, which the start-script handler
 * later returns to the web view. Mailto links are handed to the device email composer.
 */
using System;
using System.Collections.Generic;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.Settings
{
    using SelraRa.Services.Consents;
    using SelraRa.ViewModels.Settings;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsWebViewPage : ContentPage
    {
        private readonly IConsentService consentService;

        public SettingsWebViewPage(SettingsGroupItemViewModel settingsItem)
        {
            this.InitializeComponent();

            this.consentService = DependencyService.Resolve<IConsentService>();
            // Requested before Source is set, since the start-script handler reads the service's
            // WebViewConsentJs.
            this.consentService.LoadWebViewConsentJs();

            this.Title = settingsItem.ItemTitle;

            // Any type other than "web" or "html" leaves Source unset.
            if (settingsItem.Type == "web")
            {
                this.ControlWebView.Source = settingsItem.Url;
            }
            else if (settingsItem.Type == "html")
            {
                this.ControlWebView.Source = new HtmlWebViewSource { Html = settingsItem.Html };
            }
        }

        private async void ControlWebView_StartedNavigatingEvent(object sender, EventArgs e)
        {
            this.LoadingProgressBar.Progress = 0;
            this.LoadingProgressBar.IsVisible = true;

            // Animates to 90% over 900 ms; the finished handler hides the bar instead of
            // completing it.
            await this.LoadingProgressBar.ProgressTo(0.9, 900, Easing.SpringIn);
        }

        private void ControlWebView_FinishedNavigatingEvent(object sender, EventArgs e)
        {
            this.LoadingProgressBar.IsVisible = false;
        }

        private bool ControlWebView_LinkClickedEvent(string url)
        {
            if (!string.IsNullOrEmpty(url) && url.StartsWith("mailto:"))
            {
                try
                {
                    Email.ComposeAsync(new EmailMessage
                    {
                        To = new List<string> { url.Replace("mailto:", "").Split('?')[0] }
                    });
                }
                catch (FeatureNotSupportedException)
                {
                }

                return false;
            }

            // Every non-mailto URL, including null or empty, returns true.
            return true;
        }

        private string ControlWebView_GetUserScriptToEvaluateAtStartEvent()
        {
            return this.consentService.WebViewConsentJs;
        }
    }
}
