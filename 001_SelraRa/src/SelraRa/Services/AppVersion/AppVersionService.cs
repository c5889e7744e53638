/*
 * Decides whether to show update popups by comparing the installed app version with the store's
 * latest version and with minimum versions kept in app settings. SuggestUpdate is gated by a bool
 * setting. It fetches the latest store version and pushes a suggestion popup at most once per
 * newer version, keeping the last suggested version in settings. ForceUpdate reads the minimum
 * version for the current platform and pushes a popup when the installed version is lower.
 * UpdateApp opens the store listing.
 */
using System;
using System.Threading.Tasks;
using SelraRa.Services.AppDiagnostics;
using SelraRa.Services.AppSettings;
using SelraRa.Views.AppVersion;
using Plugin.LatestVersion;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SelraRa.Services.AppVersion
{
    public class AppVersionService : IAppVersionService
    {
        private readonly IAppSettingsService appSettingsService;

        public AppVersionService()
        {
            // Uses the shared global settings service, so all reads and writes here go to the same
            // settings database.
            appSettingsService = DependencyService.Resolve<IAppSettingsService>(DependencyFetchTarget.GlobalInstance);
        }
        
        public async Task SuggestUpdate()
        {
            bool checkNewerVersionOnLandingPage = await appSettingsService.GetBoolValue("AppSetting_AppVersion_SuggestUpdate", false);
            if (!checkNewerVersionOnLandingPage)
            {
                return;
            }
            
            // Starts at 0.0. If a non-empty string was fetched but failed to parse, the check
            // below sees 0.0 as not newer and returns.
            var latestVersion = new System.Version();
            var latestVersionString = "";
            
            try
            {
                latestVersionString = await CrossLatestVersion.Current.GetLatestVersionNumber();
                latestVersion = System.Version.Parse(latestVersionString);
            }
            catch (Exception exc)
            {
                AppDiagnosticsService.TrackError(exc, "AppVersion", "AppVersion_CheckNewerVersionAvailable");
            }
            
            // Returns when the store lookup failed or the store version is not newer than the
            // installed one.
            if (
                string.IsNullOrEmpty(latestVersionString)
                || latestVersion <= AppInfo.Version
            )
            {
                return;
            }

            string lastSuggestedVersionString = await appSettingsService.GetStringValue("AppSetting_AppVersion_LastSuggestedVersion", "");
            // The latest version is saved before the comparison, so it counts as suggested even on
            // a call that returns without showing the popup.
            await appSettingsService.SetStringValue("AppSetting_AppVersion_LastSuggestedVersion", latestVersionString);
            if (string.IsNullOrWhiteSpace(lastSuggestedVersionString))
            {
                // nothing suggested before: suggest this version
                lastSuggestedVersionString = "0.0";
            }
            // Example: installed 1.2, store 1.3, nothing stored yet. The empty value becomes
            // "0.0", 0.0 < 1.3, so the popup shows and 1.3 is saved. The next call reads 1.3,
            // finds 1.3 >= 1.3 and returns, and the popup stays hidden until the store reports a
            // newer version.
            if (System.Version.Parse(lastSuggestedVersionString) >= latestVersion)
            {
                return;
            }
            
            await Application.Current.MainPage.Navigation.PushPopupAsync(new SuggestUpdatePopupPage());
        }

        public async Task UpdateApp()
        {
            await CrossLatestVersion.Current.OpenAppInStore();
        }
        
        public async Task<bool> ForceUpdate()
        {
            string minAndroidVersionString = (await appSettingsService.GetStringValue("AppSetting_AppVersion_MinAndroidVersion", ""));
            string minIosVersionString = (await appSettingsService.GetStringValue("AppSetting_AppVersion_MinIosVersion", ""));
            // Both minimums must be set, even though only the current platform's value is used; if
            // either one is blank, no update is forced.
            if (string.IsNullOrWhiteSpace(minAndroidVersionString) || string.IsNullOrWhiteSpace(minIosVersionString))
            {
                return false;
            }

            // Every platform other than Android is compared with the iOS minimum.
            // System.Version.Parse throws on a malformed setting, and this method does not catch
            // it.
            var compareWithVersion = System.Version.Parse(Device.RuntimePlatform == Device.Android ? minAndroidVersionString : minIosVersionString);
            if (AppInfo.Version < compareWithVersion)
            {
                await Application.Current.MainPage.Navigation.PushPopupAsync(new ForceUpdatePopupPage());
                
                // True tells the caller that the force-update popup was pushed.
                return true;
            }

            return false;
        }
    }
}
