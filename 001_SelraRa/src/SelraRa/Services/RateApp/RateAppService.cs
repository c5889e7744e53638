/*
 * Decides when to ask the user for a store review, using two counters kept in app settings: visits
 * added by AddVisitForRateAppCounter, and the diagnostics crash-free counter. RequestReview
 * prompts only when both thresholds are met, then resets its baselines, so the next prompt needs a
 * fresh run of visits and crash-free sessions. The two Info methods report the same progress as
 * "current/target" strings.
 */
using SelraRa.Infrastructure;
using SelraRa.Services.AppSettings;
using Microsoft.AppCenter.Analytics;
using Plugin.StoreReview;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SelraRa.Services.RateApp
{
    public class RateAppService : IRateAppService
    {
        private readonly IAppSettingsService appSettingsService;

        public RateAppService()
        {
            appSettingsService = DependencyService.Resolve<IAppSettingsService>();
        }

        public async Task AddVisitForRateAppCounter()
        {
            // Visits are not counted while the feature is off, so turning it off freezes the
            // counter at its current value.
            var enabled = await appSettingsService.GetBoolValue("AppSetting_RateApp_Enabled");

            if (!enabled)
            {
                return;
            }

            var visitsCounter = await appSettingsService.GetIntValue("AppSetting_RateApp_VisitsCounter");

            await appSettingsService.SetIntValue("AppSetting_RateApp_VisitsCounter", ++visitsCounter);
        }

        public async Task RequestReview()
        {
            var enabled = await appSettingsService.GetBoolValue("AppSetting_RateApp_Enabled");

            if (!enabled)
            {
                return;
            }

            // Visits
            var settingVisits = await appSettingsService.GetIntValue("AppSetting_RateApp_Visits", 10);

            var visitsCounter = await appSettingsService.GetIntValue("AppSetting_RateApp_VisitsCounter");

            // Crash-free
            var settingCrashFree = await appSettingsService.GetIntValue("AppSetting_RateApp_CrashFree", 5);

            var crashFreeCounter = await appSettingsService.GetIntValue("AppSetting_AppDiagnostics_CrashFreeCounter");
            var lastCrashFreeCounter = await appSettingsService.GetIntValue("AppSetting_RateApp_LastCrashFreeCounter");

            var visitsCondition = visitsCounter >= settingVisits;

            // Crash-free progress is measured from the baseline stored at the last prompt. With
            // the defaults, 12 visits out of 10 and a crash-free count of 20 against a baseline of
            // 14 give 6 ≥ 5, so a review is requested.
            var crashFreeCondition = (crashFreeCounter - lastCrashFreeCounter) >= settingCrashFree;

            if (visitsCondition && crashFreeCondition)
            {
                Analytics.TrackEvent("RateApp_RequestReview");
                
                // The counters are reset before the store prompt is requested, so even a failed
                // prompt leaves both thresholds to be met again.
                await appSettingsService.SetIntValue("AppSetting_RateApp_VisitsCounter", 0);
                await appSettingsService.SetIntValue("AppSetting_RateApp_LastCrashFreeCounter", crashFreeCounter);
                await CrossStoreReview.Current.RequestReview(false);
            }
        }

        public async Task<string> GetVisitsSettingsInfo()
        {
            var settingVisits = await appSettingsService.GetIntValue("AppSetting_RateApp_Visits", 10);
            var visitsCounter = await appSettingsService.GetIntValue("AppSetting_RateApp_VisitsCounter");

            return visitsCounter + "/" + settingVisits;
        }

        public async Task<string> GetCrashFreeSettingsInfo()
        {
            var settingCrashFree = await appSettingsService.GetIntValue("AppSetting_RateApp_CrashFree", 5);

            var crashFreeCounter = await appSettingsService.GetIntValue("AppSetting_AppDiagnostics_CrashFreeCounter");
            var lastCrashFreeCounter = await appSettingsService.GetIntValue("AppSetting_RateApp_LastCrashFreeCounter");

            return (crashFreeCounter - lastCrashFreeCounter) + "/" + settingCrashFree;
        }

        public async Task<bool> IsEnabled()
        {
            return await appSettingsService.GetBoolValue("AppSetting_RateApp_Enabled");
        }

        public void RateApp()
        {
            // On Android the store page is opened by package name; other platforms use the
            // configured App_AppId.
            var appId = Device.RuntimePlatform == "Android" ? AppInfo.PackageName : Constants.App_AppId;
            
            CrossStoreReview.Current.OpenStoreReviewPage(appId);
            Analytics.TrackEvent("RateApp_SettingsRateApp");
        }
    }
}
