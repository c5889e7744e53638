/*
 * Holds the app-wide paywall state in static properties and answers whether a story needs a
 * subscription. LoadSubscriptionSettings reads the feature switch, the provider type, the visit
 * limit and the counting window from app settings. It can also reset the user, then reloads the
 * saved subscription status and refreshes the remaining-visits count. The checks here and in
 * SubscriptionVisitsCounterService read those statics, so until it has run every check treats the
 * paywall as off.
 */
using SelraRa.Services.AppDiagnostics;
using SelraRa.Services.AppSettings;
using SelraRa.ViewModels.Stories;
using SelraRa.ViewModels.Subscriptions;
using FFImageLoading.Forms;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Plugin.LatestVersion;
using Plugin.StoreReview;
using Rg.Plugins.Popup.Services;
using System;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SelraRa.Services.Subscriptions
{
    public class SubscriptionService : ISubscriptionService
    {
        private readonly IAppSettingsService appSettingsService;
        private readonly ISubscriptionVisitsCounterService subscriptionVisitsCounterService;
        private readonly ISubscriptionAccountService subscriptionAccountService;

        /// <summary>
        /// Backing field for IsSubscribed; the getter also requires IsLoggedIn, so a stored
        /// subscription only counts while the user is logged in.
        /// </summary>
        public static bool isSubscribed;

        public static bool SubscriptionEnabled { get; set; }
        public static SubscriptionTypes SubscriptionType { get; set; }
        public static int SubscriptionVisits { get; set; }
        public static int CurrentSubscriptionVisitsLeft { get; set; }
        public static TimeSpan SubscriptionSpan { get; set; }
        public static bool IsLoggedIn { get; set; }
        public static string UserId { get; set; }

        public static bool SavedSubscriptionStatusLoaded { get; set; }

        public static bool IsSubscribed
        {
            get { return isSubscribed && IsLoggedIn; }
            set { isSubscribed = value; }
        }

        public static string UserName { get; set; }

        /// <summary>
        /// Until settings are loaded the paywall is off and the provider defaults to Naviga.
        /// </summary>
        static SubscriptionService()
        {
            SubscriptionEnabled = false;
            SubscriptionType = SubscriptionTypes.Naviga;
        }

        public SubscriptionService()
        {
            appSettingsService = DependencyService.Resolve<IAppSettingsService>();
            subscriptionVisitsCounterService = DependencyService.Resolve<ISubscriptionVisitsCounterService>();
            subscriptionAccountService = DependencyService.Resolve<ISubscriptionAccountService>();
        }

        public async Task LoadSubscriptionSettings(bool relogin = false, string reloginLoginType = "naviga")
        {
            SubscriptionEnabled = await appSettingsService.GetBoolValue("AppSetting_Subscriptions_Enabled");

            if (SubscriptionEnabled)
            {
                var subscriptionType = await appSettingsService.GetStringValue("AppSetting_Subscriptions_Type", "naviga");

                if (subscriptionType.ToLower() == "auth0")
                {
                    SubscriptionType = SubscriptionTypes.Auth0;
                }
                else
                {
                    SubscriptionType = SubscriptionTypes.Naviga;
                }

                SubscriptionVisits = await appSettingsService.GetIntValue("AppSetting_Subscriptions_VisitsCounter_Visits", 5);

                string spanUnit = await appSettingsService.GetStringValue("AppSetting_Subscriptions_VisitsCounter_SpanUnit", "day");
                int spanValue = await appSettingsService.GetIntValue("AppSetting_Subscriptions_VisitsCounter_SpanValue", 1);

                // The window is stored negated so callers can add it to DateTime.Now to get the
                // cutoff: unit day with value 1 gives minus one day, so visits from the last 24
                // hours count. An unrecognised unit leaves SubscriptionSpan at its previous value,
                // which is zero before any load.
                spanValue = -1 * spanValue;

                switch (spanUnit.ToLower())
                {
                    case "day":
                        SubscriptionSpan = TimeSpan.FromDays(spanValue);
                        break;
                    case "hour":
                        SubscriptionSpan = TimeSpan.FromHours(spanValue);
                        break;
                    case "minute":
                        SubscriptionSpan = TimeSpan.FromMinutes(spanValue);
                        break;
                }
                bool showReloginPopup = false;
                if (relogin)
                {
                    // The result of ResetUser decides whether the logged-out alert is shown once
                    // loading finishes.
                    showReloginPopup = await subscriptionAccountService.ResetUser(reloginLoginType);
                }

                await subscriptionAccountService.LoadSavedSubscriptionsStatus();

                SubscriptionStatus.Current.RefreshStatus();

                CurrentSubscriptionVisitsLeft = await subscriptionVisitsCounterService.GetCurrentLeftVisitsCount();

                if (showReloginPopup)
                {

                    // The alert is started on the main thread without being awaited, so loading
                    // returns at once; its errors are only written to the console.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        MvvmHelpers.Utils.SafeFireAndForget(displayReloginAlert(), exc =>
                        {
                            Console.WriteLine(exc);
                        });
                    });

                }
            }
        }

        private async Task displayReloginAlert()
        {
            // Waits three seconds before asking, then opens the login flow only if the user picks
            // Sign In.
            await Task.Delay(3000);

            var answer = await Application.Current.MainPage.DisplayAlert("Sorry! You've been logged out.", "Please log back in.", "Sign In", "Cancel");

            if (answer)
            {
                await subscriptionAccountService.OpenLogin();
            }
        }

        public async Task ReloadSavedSubscriptionStatus()
        {
            if (!SubscriptionEnabled || SavedSubscriptionStatusLoaded)
            {
                return;
            }

            await subscriptionAccountService.LoadSavedSubscriptionsStatus();
        }

        public async Task<bool> CheckIfSubscriptionRequiredForNotPremium(StoryCellViewModel story)
        {
            if (!SubscriptionEnabled || IsSubscribed || !story.PaywallArticleOn)
            {
                return false;
            }

            // Past the first check PaywallArticleOn is true, so this tests only
            // PaywallArticleCountOn. A paywalled story without metering returns false here and is
            // left to the premium check, while a metered story defers to the visit count.
            if (story.PaywallArticleOn && !story.PaywallArticleCountOn)
            {
                return false;
            }

            return await subscriptionVisitsCounterService.CheckIfSubscriptionRequired(story.StoryId);
        }

        public bool CheckIfSubscriptionRequiredForPremium(StoryCellViewModel story)
        {
            if (!SubscriptionEnabled || IsSubscribed || !story.PaywallArticleOn)
            {
                return false;
            }

            // This mirrors the non-premium check: a paywalled story that is not metered always
            // requires a subscription for a non-subscriber.
            if (story.PaywallArticleOn && !story.PaywallArticleCountOn)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Starts at DateTime.MinValue, so the first qualifying check always shows the counter.
        /// </summary>
        private DateTime lastVisitsCounterDisplayed;

        public async Task<bool> ShouldShowVisitsCounter(StoryCellViewModel story)
        {
            if (!SubscriptionEnabled || IsSubscribed || !story.PaywallArticleOn)
            {
                return false;
            }

            var count = await subscriptionVisitsCounterService.GetCurrentLeftVisitsCount();

            // The counter is shown only when exactly two free visits remain, and at most once a
            // minute for each service instance.
            if (count == 2 && (DateTime.Now - lastVisitsCounterDisplayed) > TimeSpan.FromMinutes(1))
            {
                lastVisitsCounterDisplayed = DateTime.Now;
                return true;
            }

            return false;
        }

        public enum SubscriptionTypes
        {
            Naviga,
            Auth0
        }
    }
}
