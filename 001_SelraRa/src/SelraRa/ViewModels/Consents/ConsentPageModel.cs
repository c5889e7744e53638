/*
 * Drives a consent banner. LoadData copies the banner texts and button visibility from the consent
 * service into bindable properties and logs an analytics event, and the two commands pass button
 * taps back to that service. Since the constructor leaves every property at its default, nothing
 * shows until LoadData runs. Accept-all holds IsBusy for the length of the service call and clears
 * it in a finally block, so a call that throws still releases it.
 */
using System;
using System.Windows.Input;
using SelraRa.Services.Consents;
using Microsoft.AppCenter.Analytics;
using MvvmHelpers;
using Xamarin.Forms;

namespace SelraRa.ViewModels.Consents
{
    public class ConsentPageModel : BaseViewModel
    {
        /// <summary>
        /// A field initializer, so the service is resolved for each instance before the constructor
        /// body runs.
        /// </summary>
        private readonly IConsentService consentService = DependencyService.Resolve<IConsentService>();

        private string consentTitle;
        public string ConsentTitle 
        { 
            get => consentTitle; 
            set => SetProperty(ref consentTitle, value);
        }

        private string consentText;
        public string ConsentText 
        { 
            get => consentText; 
            set => SetProperty(ref consentText, value); 
        }

        private bool showManageMySettingsButton;
        public bool ShowManageMySettingsButton 
        {
            get => showManageMySettingsButton;
            set => SetProperty(ref showManageMySettingsButton, value);
        }

        private string manageMySettingsText;
        public string ManageMySettingsText 
        {
            get => manageMySettingsText;
            set => SetProperty(ref manageMySettingsText, value);
        }

        private bool showAcceptAllButton;
        public bool ShowAcceptAllButton 
        { 
            get => showAcceptAllButton; 
            set => SetProperty(ref showAcceptAllButton, value);
        }

        private string acceptAllText;
        public string AcceptAllText 
        { 
            get => acceptAllText;
            set => SetProperty(ref acceptAllText, value); 
        }

        /// <summary>
        /// The getter builds a new Command on each read; unlike accept-all, this path sets no busy
        /// flag and logs no event.
        /// </summary>
        public ICommand ManageMySettingsClicked => new Command(async () =>
        {
            await consentService.BannerManageMySettingsClicked();
        });

        public ICommand AcceptAllClicked => new Command(async () => 
        {
            try
            {
                IsBusy = true;

                await consentService.BannerAcceptAllClicked();

                // Reached only if the service call completes without throwing, so failed accepts
                // are not logged.
                Analytics.TrackEvent("Consents_Banner_AcceptAll"); 
            }
            finally 
            { 
                IsBusy = false;
            }
        });
    
        public ConsentPageModel()
        {
        }

        public void LoadData()
        {
            // Logged before the banner data is fetched, so the event is recorded even if loading
            // then throws.
            Analytics.TrackEvent("Consents_Banner");

            var banner = consentService.LoadConsentBannerPageData();

            ConsentTitle = banner.BannerTitle;
            // ToString turns whatever value BannerText holds into text, and Trim then removes
            // leading and trailing whitespace.
            ConsentText = banner.BannerText.ToString().Trim();
            ShowManageMySettingsButton = banner.ShowManageMySettingsButton;
            ManageMySettingsText = banner.ManageMySettingsText;
            ShowAcceptAllButton = banner.ShowAcceptAllButton;
            AcceptAllText = banner.AcceptAllText;
        }
    }
}
