/*
 * Runs the cookie-consent flow. It starts the OneTrust CMPSDK once per process, shows the consent
 * page while no acceptance is stored, records the user's choices, and builds a JavaScript snippet
 * that hands those choices to web views. Its state lives in static fields (API key, loaded flag, a
 * one-slot semaphore and the cached snippet), so every instance shares it. LoadConsentLibrary or
 * ReloadConsentLibrary must run first: until the SDK has started, ShouldShowSettingsConsentItem
 * reports false and LoadWebViewConsentJs yields an empty snippet. The button handlers write
 * acceptance to app settings, per-category flags to Preferences and the decision to the SDK. They
 * then clear the cached snippet, so the next LoadWebViewConsentJs rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using SelraRa.Framework.Extensions;
using SelraRa.Models.Consents;
using SelraRa.Services.AppDiagnostics;
using SelraRa.Services.AppSettings;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OneTrust;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SelraRa.Services.Consents
{
    public class ConsentService : IConsentService
    {
        private readonly IAppSettingsService appSettingsService;

        /// <summary>
        /// Static, so the key given to LoadConsentLibrary is still available to later
        /// ReloadConsentLibrary calls on any instance.
        /// </summary>
        private static string sdkApiKey;
        /// <summary>
        /// With one slot, at most one SDK start runs at a time across all instances.
        /// </summary>
        private static SemaphoreSlim consentsLoadingSemaphore;
        /// <summary>
        /// Set only after a successful SDK start; a failed start leaves it false, so a later load
        /// tries again.
        /// </summary>
        private static bool consentsLoaded;
        /// <summary>
        /// Cached snippet; an empty value means LoadWebViewConsentJs must build it again.
        /// </summary>
        private static string webViewConsentJs;
        
        static ConsentService()
        {
            consentsLoadingSemaphore = new SemaphoreSlim(initialCount: 1, maxCount: 1);
            consentsLoaded = false;
        }

        public ConsentService()
        {
            appSettingsService = DependencyService.Resolve<IAppSettingsService>(DependencyFetchTarget.GlobalInstance);
        }

        /// <summary>
        /// Returns at once and runs the load in the background; an exception escaping the load goes
        /// to diagnostics instead of to the caller.
        /// </summary>
        public void LoadConsentLibrary(string apiKey)
        {
            sdkApiKey = apiKey;
            MvvmHelpers.Utils.SafeFireAndForget(loadConsentLibrary(), exc =>
            {
                AppDiagnosticsService.TrackError(exc, "OneTrust", "OneTrust_LoadConsentLibrary");
            });
        }

        public async Task ReloadConsentLibrary(bool force = false)
        {
            // A forced reload clears both the loaded flag and the stored acceptance, so the SDK
            // starts again and then shows the consent page.
            if (force)
            {
                consentsLoaded = false;
                await appSettingsService.SetBoolValue("AppSetting_Consents_Accepted", false);
            }
            
            await loadConsentLibrary();
        }
        
        private async Task loadConsentLibrary()
        {
            await consentsLoadingSemaphore.WaitAsync();

            try
            {
                // Checked after entering the semaphore, so a caller that waited behind a
                // successful load returns here instead of starting the SDK a second time. Without
                // a key nothing is started.
                if (consentsLoaded || string.IsNullOrEmpty(sdkApiKey))
                {
                    return;
                }

                // The feature stays off unless the setting exists and is true.
                bool oneTrustEnabled = await appSettingsService.GetBoolValue("AppSetting_OneTrust_Enabled", false);
                if (!oneTrustEnabled)
                {
                    return;
                }
                // Falls back to "6.7.0" when the setting is absent; GetConsentVersion uses the
                // same fallback.
                string oneTrustApiVersion = await appSettingsService.GetStringValue("AppSetting_OneTrust_ApiVersion", "6.7.0");
            
                // Removing the handler before adding it stops it from being attached twice when
                // the SDK starts again after a forced reload.
                CMPSDK.sharedInstance.OneTrustEventsSubscription -= HandleConsentSdkEvents;
                CMPSDK.sharedInstance.OneTrustEventsSubscription += HandleConsentSdkEvents;
                Dictionary<string, string> consentSdkOptions = new Dictionary<string, string>()
                {
                    {"domaindata_url", "https://mobile-data.onetrust.io/bannersdk/v2/applicationdata"},
                    {"storageLocation", "cdn.cookielaw.org"},
                    {"domainIdentifier", sdkApiKey},
                    {"languageCode", "en"},
                    {"apiVersion", oneTrustApiVersion}
                };
                var sdkInitReturn = await CMPSDK.sharedInstance.StartSDK(consentSdkOptions, (WebClient)null);

                // Only a start that reports no exception marks the library loaded and prompts for
                // consent.
                if (!sdkInitReturn.hasException)
                {
                    if (!consentsLoaded)
                    {
                        consentsLoaded = true;
                        ShowConsentWindow();
                    }
                }
            }
            catch (Exception exc)
            {
                AppDiagnosticsService.TrackError(exc, "OneTrust", "OneTrust_Init");
            }
            finally
            {
                // Released in finally, so neither an early return nor an exception can leave later
                // loads waiting forever.
                consentsLoadingSemaphore.Release();
            }
        }

        /// <summary>
        /// Being async void, this returns to the caller before the stored flag is read, and the
        /// page push is posted to the main thread.
        /// </summary>
        public async void ShowConsentWindow()
        {
            bool consentAccepted = await checkIsConsentAccepted();

            // The consent page appears only when no acceptance flag is stored in settings.
            if (!consentAccepted)
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushModalAsync(new Views.Consents.ConsentPage());
                });
            }
        }
        
        private async Task saveConsentInDb(string details)
        {
            // Both values go to the settings database, not Preferences; the acceptance flag is
            // written first.
            await appSettingsService.SetBoolValue("AppSetting_Consents_Accepted", true);
            await appSettingsService.SetStringValue("AppSetting_Consents_Details", details);
        }

        private async Task<bool> checkIsConsentAccepted()
        {
            return await appSettingsService.GetBoolValue("AppSetting_Consents_Accepted", false);
        }

        private void HandleConsentSdkEvents(object sender, OneTrustEventArgs e)
        {
        }

        public async Task<bool> ShouldShowSettingsConsentItem()
        {
            // Both conditions must hold: the SDK has started in this process and the feature
            // setting is still on.
            return (
                consentsLoaded && await appSettingsService.GetBoolValue("AppSetting_OneTrust_Enabled", false)
            );
        }

        public void ShowConsentWindowFromSettings()
        {
            // Unlike ShowConsentWindow, this opens the page without checking the stored
            // acceptance.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await Application.Current.MainPage.Navigation.PushModalAsync(new Views.Consents.ConsentPage());
            });
        }

        private void saveConsentForCategory(string categoryId, bool value)
        {
            // Per-category flags live in Preferences under "ONETRUST_" plus the category id, apart
            // from the settings database.
            Preferences.Set("ONETRUST_" + categoryId, value);
        }
        
        public bool ConsentForCategoryExistsInPreferences(string categoryId)
        {
            return Preferences.ContainsKey("ONETRUST_" + categoryId);
        }

        public bool GetConsentForCategoryFromPreferences(string categoryId)
        {
            // A category with no stored value reads as consented;
            // ConsentForCategoryExistsInPreferences tells that case apart from an explicit true.
            return Preferences.Get("ONETRUST_" + categoryId, true);
        }
        
        public ConsentBanner LoadConsentBannerPageData()
        {
            // The SDK data is cast to a Json.NET JToken and mapped onto the banner model; a value
            // that is not a JToken makes the cast throw.
            var data = (JToken)CMPSDK.sharedInstance.dataForBanner;
            return data.ToObject<ConsentBanner>();
        }

        public async Task BannerManageMySettingsClicked()
        {
            await Application.Current.MainPage.Navigation.PushModalAsync(new Views.Consents.ConsentPreferencesPage());
        }

        public async Task BannerAcceptAllClicked()
        {
            try
            {
                // Saves acceptance, marks every preference-center group as consented, then tells
                // the SDK. Any failure is logged, and the modal stack is popped to the root either
                // way.
                await saveConsentInDb("ALL_ACCEPTED");
                
                var data = (JToken)CMPSDK.sharedInstance.dataForPreferenceCenter;
                ConsentPreferences parsedData = data.ToObject<ConsentPreferences>();
                
                foreach (ConsentPreferencesGroup group in parsedData.Groups)
                {
                    saveConsentForCategory(group.GroupId, true);
                }
                
                CMPSDK.sharedInstance.bannerAccept();
                
                // Clearing both the cached snippet and the cached group string makes
                // LoadWebViewConsentJs rebuild them from the new choices.
                webViewConsentJs = "";
                Preferences.Set("OneTrust_getAllSavedConsentValuesFromDisk", "");
            }
            catch (Exception exc)
            {
                AppDiagnosticsService.TrackError(exc, "OneTrust", "OneTrust_Banner_AcceptAll");
            }

            await Application.Current.MainPage.Navigation.PopModalToRoot();
        }

        public ConsentPreferences LoadPreferencesPageData()
        {
            var data = (JToken)CMPSDK.sharedInstance.dataForPreferenceCenter;
            return data.ToObject<ConsentPreferences>();
        }

        public async Task PreferencesAcceptAllClicked()
        {
            try
            {
                // Same steps as the banner's accept-all, but recorded with a different details
                // value and using the SDK's preference-center accept.
                await saveConsentInDb("ALL_ACCEPTED_IN_PREFERENCES");
                
                var data = (JToken)CMPSDK.sharedInstance.dataForPreferenceCenter;
                ConsentPreferences parsedData = data.ToObject<ConsentPreferences>();

                foreach (ConsentPreferencesGroup group in parsedData.Groups)
                {
                    saveConsentForCategory(group.GroupId, true);
                }
                
                CMPSDK.sharedInstance.preferenceCenterAcceptAll();
                
                webViewConsentJs = "";
                Preferences.Set("OneTrust_getAllSavedConsentValuesFromDisk", "");
            }
            catch (Exception exc)
            {
                AppDiagnosticsService.TrackError(exc, "OneTrust", "OneTrust_Preferences_AcceptAll");
            }

            await Application.Current.MainPage.Navigation.PopModalToRoot();
        }

        public async Task PreferencesConfirmChoicesClicked(List<(string id, bool value)> categories)
        {
            try
            {
                // Example: [("A", true), ("B", false)] is stored as "A=True, B=False".
                await saveConsentInDb(string.Join(", ", categories.Select(s => $"{s.id}={s.value}").ToList()));
                
                foreach ((string id, bool value) in categories)
                {
                    // Each category is sent to the SDK and mirrored into Preferences, and the SDK
                    // then saves all the changes at once.
                    CMPSDK.sharedInstance.updateConsentValueForCategory(id, value, true);
                    saveConsentForCategory(id, value);
                }
                
                CMPSDK.sharedInstance.saveChanges();
                
                webViewConsentJs = "";
                Preferences.Set("OneTrust_getAllSavedConsentValuesFromDisk", "");
            }
            catch (Exception exc)
            {
                AppDiagnosticsService.TrackError(exc, "OneTrust", "OneTrust_Preferences_ConfirmChoices");
            }

            await Application.Current.MainPage.Navigation.PopModalToRoot();
        }

        public async Task<string> GetConsentStatus()
        {
            // Reports only whether the feature setting is on, not whether the SDK has loaded.
            string result = await appSettingsService.GetBoolValue("AppSetting_OneTrust_Enabled", false) ? "Enabled" : "Disabled";
            return result ?? "";
        }

        public async Task<string> GetConsentVersion()
        {
            return await appSettingsService.GetStringValue("AppSetting_OneTrust_ApiVersion", "6.7.0");
        }
        
        public string GetSubjectId()
        {
            // Empty string when the SDK has no subject id.
            return CMPSDK.sharedInstance.dataSubjectID ?? "";
        }
        
        public async Task<string> GetConsentDetails()
        {
            // Returns "Not found" when no choice has been saved.
            return await appSettingsService.GetStringValue("AppSetting_Consents_Details", "Not found");
        }

        public string WebViewConsentJs => webViewConsentJs;

        public void LoadWebViewConsentJs()
        {
            // Before the SDK has started there is nothing to report, so the cache is cleared and
            // callers get an empty snippet.
            if (!consentsLoaded)
            {
                webViewConsentJs = "";
                
                return;
            }

            // A non-empty cache is reused until an accept or confirm handler clears it.
            if (!string.IsNullOrEmpty(webViewConsentJs))
            {
                return;
            }

            try
            {
                // The stored date is read as a tick count, and the current UTC time is used when
                // it is missing. A non-numeric value makes long.Parse throw, which is logged and
                // leaves the cache empty.
                string consentedDate = Preferences.Get("OneTrust_lastConsentDate", DateTime.UtcNow.Ticks.ToString());
                var date = new DateTime(long.Parse(consentedDate));
                // "zz" writes the local UTC offset in hours with a sign, and the literal "00"
                // completes it, so an offset of "+01" is written as "+0100".
                consentedDate = date.ToString("ddd, d MMM yyyy HH:mm:ss zz00", CultureInfo.GetCultureInfo("en-US"));

                // The group string is cached in Preferences and rebuilt here only while it is
                // empty.
                string allValuesJson = Preferences.Get("OneTrust_getAllSavedConsentValuesFromDisk", "");
                if (string.IsNullOrWhiteSpace(allValuesJson))
                {
                        Dictionary<string, string> allValues = JsonConvert.DeserializeObject<Dictionary<string, string>>(CMPSDK.sharedInstance.getAllSavedConsentValuesFromDisk().ToString());
                        
                        List<string> alreadyProcessedKeys = new List<string>();
                        foreach (KeyValuePair<string, string> c in allValues)
                        {
                            // The "OneTrust_" part is stripped from each key. An entry is kept
                            // only if its value is "0" or "1" and its id has no colon, because
                            // colon and comma separate the parts of the built string.
                            string id = c.Key.Replace("OneTrust_", "");
                            string value = c.Value;
                            
                            if (
                                !string.IsNullOrWhiteSpace(id)
                                && !string.IsNullOrWhiteSpace(value)
                                && !id.Contains(":")
                                && (value == "0" || value == "1")
                            )
                            {
                                allValuesJson += $"{id}:{value},";
                                alreadyProcessedKeys.Add(id);
                            }
                        }
                        
                        var data = (JToken)CMPSDK.sharedInstance.dataForPreferenceCenter;
                        ConsentPreferences parsedData = data.ToObject<ConsentPreferences>();
                        // Each preference-center group with no saved value is added as consented,
                        // matching the default of GetConsentForCategoryFromPreferences. Example:
                        // saved {"OneTrust_A":"1","OneTrust_B":"2"} with groups A and C gives
                        // "A:1,C:1,"; B is dropped because "2" is neither 0 nor 1.
                        foreach (ConsentPreferencesGroup group in parsedData.Groups)
                        {
                            if (!alreadyProcessedKeys.Contains(group.GroupId))
                            {
                                allValuesJson += $"{group.GroupId}:1,";
                                alreadyProcessedKeys.Add(group.GroupId);
                            }
                        }
                        
                        Preferences.Set("OneTrust_getAllSavedConsentValuesFromDisk", allValuesJson);
                }

                // Both strings are read from Preferences and are empty when absent.
                string consentUsPrivacy = Preferences.Get("IABUSPrivacy_String", "");
                string consentTcString = Preferences.Get("IABTCF_TCString", "");

                // AddTlString is always sent empty.
                var jsObject = new ConsentWebViewJs
                {
                    USPrivacy = consentUsPrivacy,
                    AddTlString = "",
                    ConsentedDate = consentedDate,
                    Groups = allValuesJson,
                    TcString = consentTcString,
                };

                // The snippet assigns the serialized object to window.OTExternalConsent for a web
                // view to run; WebViewConsentJs exposes it.
                webViewConsentJs = "window.OTExternalConsent=" + JsonConvert.SerializeObject(jsObject) + ";";
            }
            catch (Exception exc)
            {
                AppDiagnosticsService.TrackError(exc, "OneTrust", "OneTrust_loadWebViewConsentJs");
            }
        }
    }
}
