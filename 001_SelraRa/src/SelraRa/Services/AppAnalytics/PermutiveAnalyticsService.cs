/*
 * Supplies two pieces of web-view setup: a JavaScript snippet that assigns the visitor's
 * subscription state to window.PermutiveExternalData, and a custom user-agent string. Both check
 * feature switches in Xamarin.Essentials Preferences, defaulting to off, and return an empty
 * string when disabled, so callers receive "" rather than null.
 */
using System;
using System.Net;
using System.Security.Authentication;
using SelraRa.Models.Analytics.Permutive;
using SelraRa.Services.Subscriptions;
using Newtonsoft.Json;
using Xamarin.Essentials;
using WebUtility = System.Net.WebUtility;

namespace SelraRa.Services.AppAnalytics
{
    public class PermutiveAnalyticsService : IPermutiveAnalyticsService
    {
        /// <summary>
        /// Empty unless subscriptions and the preference are both enabled. User state is
        /// Subscribed, else Logged In, else Logged Out. ArticlesLeft is the string "unlimited" for
        /// subscribers and otherwise the current visits-left value, which is why it is typed
        /// object. MeterLevel is 1 for subscribers, 3 for non-subscribers on premium content and 2
        /// otherwise; e.g. logged in, not subscribed, isPremium false gives 2.
        /// </summary>
        public string GetWebviewExternalDataJs(bool isPremium, bool isPaywallDisplayed)
        {
            if (!SubscriptionService.SubscriptionEnabled)
            {
                return "";
            }

            if (!Preferences.Get("AppSetting_Permutive_Enabled", false))
            {
                return "";
            }

            object visitsLeft = "unlimited";
            if (!SubscriptionService.IsSubscribed)
            {
                visitsLeft = SubscriptionService.CurrentSubscriptionVisitsLeft;
            }

            PermutiveExternalData permutiveExternalData = new PermutiveExternalData
                                                          {
                                                              Naviga = new PermutiveExternalDataNaviga
                                                                       {
                                                                           UserState = SubscriptionService.IsSubscribed
                                                                                           ? "Subscribed"
                                                                                           : SubscriptionService.IsLoggedIn
                                                                                               ? "Logged In"
                                                                                               : "Logged Out",
                                                                           UserId = SubscriptionService.UserId,
                                                                           ArticlesLeft = visitsLeft,
                                                                           MeterLevel = SubscriptionService.IsSubscribed ? 1 : isPremium ? 3 : 2,
                                                                           PaywallHit = isPaywallDisplayed
                                                                       }
                                                          };

            return "window.PermutiveExternalData=" + JsonConvert.SerializeObject(permutiveExternalData) + ";";
        }

        public string GetPermutiveUserAgent()
        {
            if (!Preferences.Get("AppSetting_Permutive_UserAgentEnabled", false))
            {
                return "";
            }

            // Spaces are removed from the app name; e.g. app "My App" at version 1.2 gives
            // "MyApp/1.2 (package) maker/model (idiom) platform/version".
            return $"{AppInfo.Name.Replace(" ", "")}/{AppInfo.VersionString} ({AppInfo.PackageName}) {DeviceInfo.Manufacturer}/{DeviceInfo.Model} ({DeviceInfo.Idiom}) {DeviceInfo.Platform}/{DeviceInfo.VersionString}";
        }
    }
}
