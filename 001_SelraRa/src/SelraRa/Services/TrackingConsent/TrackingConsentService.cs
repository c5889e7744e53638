/*
 * Drives the tracking-consent prompt from values kept in app settings. These are an enabled flag,
 * whether and when consent was requested, ask-again settings, and a stored result with an
 * availability flag. ShowTrackingConsent either runs the caller's continuation at once or shows
 * TrackingConsentPage with it. RequestTrackingConsent records the request, stores a result marked
 * unavailable, closes the top modal and runs the completion action. AskAgain reopens the page in
 * ask-again mode once enough days have passed since the last request.
 */
using SelraRa.Infrastructure;
using SelraRa.Services.AppSettings;
using SelraRa.Views.Consents;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SelraRa.Services.TrackingConsent
{
    public class TrackingConsentService : ITrackingConsentService
    {
        private readonly IAppSettingsService appSettingsService;

        public TrackingConsentService()
        {
            appSettingsService = DependencyService.Resolve<IAppSettingsService>();
        }

        public async Task ShowTrackingConsent(Func<Task> onAllowed)
        {
            // When the feature is off or consent was already requested, onAllowed runs now.
            // Otherwise it is handed to the page, and this method returns once the push completes
            // without calling it.
            if (!await IsEnabled() || await appSettingsService.GetBoolValue(Constants.AppSetting_TrackingConsent_Requested))
            {
                await onAllowed();
                return;
            }

            await Application.Current.MainPage.Navigation.PushModalAsync(new TrackingConsentPage(false, () => onAllowed()));
        }

        public async Task AskAgain()
        {
            // All four must hold: enabled, ask-again on, requested before, and a status other than
            // "Authorized". GetCurrentStatus gives "Authorized" only when a stored result is
            // available and equals that text.
            if (!await IsEnabled()
                || !await appSettingsService.GetBoolValue(Constants.AppSetting_TrackingConsent_AskAgain)
                || !await appSettingsService.GetBoolValue(Constants.AppSetting_TrackingConsent_Requested)
                || await GetCurrentStatus() == "Authorized")
            {
                return;
            }

            var requestedDate = await appSettingsService.GetDateTimeValue(Constants.AppSetting_TrackingConsent_RequestedDate);
            // Take a request ten days ago with the default of 30 days: 10 < 30, so nothing shows.
            // At 30 or more days, the date is reset to now before the page opens, so the next
            // prompt is another askAgainDays away.
            var askAgainDays = await appSettingsService.GetIntValue(Constants.AppSetting_TrackingConsent_AskAgainDays, 30);

            if (DateTime.Now - requestedDate < TimeSpan.FromDays(askAgainDays))
            {
                return;
            }

            await appSettingsService.SetDateTimeValue(Constants.AppSetting_TrackingConsent_RequestedDate, DateTime.Now);
            await Application.Current.MainPage.Navigation.PushModalAsync(new TrackingConsentPage(true, null));
        }

        public async Task AskAgainOpenSettings()
        {
            // After opening the app's system settings page, this closes whatever modal is on top
            // of the main page.
            AppInfo.ShowSettingsUI();
            await Application.Current.MainPage.Navigation.PopModalAsync();
        }

        public async Task RequestTrackingConsent(Action completedAction)
        {
            // The request and its time are saved first, so ShowTrackingConsent stops showing the
            // page and AskAgain measures its wait from now.
            await appSettingsService.SetBoolValue(Constants.AppSetting_TrackingConsent_Requested, true);
            await appSettingsService.SetDateTimeValue(Constants.AppSetting_TrackingConsent_RequestedDate, DateTime.Now);

            // the operating system's tracking prompt exists on iOS only; elsewhere there is no answer to keep
            await appSettingsService.SetBoolValue(Constants.AppSetting_TrackingConsent_ResultAvailable, false);
            await appSettingsService.SetStringValue(Constants.AppSetting_TrackingConsent_Result, "NotAvailable");

            // The top modal is popped before completedAction runs; a null action is skipped.
            await Application.Current.MainPage.Navigation.PopModalAsync();
            completedAction?.Invoke();
        }

        public async Task AskAgainCancel()
        {
            await Application.Current.MainPage.Navigation.PopModalAsync();
        }

        public async Task<bool> IsEnabled()
        {
            return await appSettingsService.GetBoolValue(Constants.AppSetting_TrackingConsent_Enabled);
        }

        public async Task<string> GetCurrentStatus()
        {
            if (!await appSettingsService.GetBoolValue(Constants.AppSetting_TrackingConsent_ResultAvailable))
            {
                return "Unknown";
            }

            // The stored text is returned only when the availability flag is set, with "Unknown"
            // as the getter's default value.
            return await appSettingsService.GetStringValue(Constants.AppSetting_TrackingConsent_Result, "Unknown");
        }

        public async Task<string> GetRequestedInfoSettingInfo()
        {
            if (!await appSettingsService.GetBoolValue(Constants.AppSetting_TrackingConsent_Requested))
            {
                return "No";
            }

            // The date is formatted by DateTime's default ToString for the current culture.
            return "Yes (" + await appSettingsService.GetDateTimeValue(Constants.AppSetting_TrackingConsent_RequestedDate) + ")";
        }

        public async Task<string> GetAskAgainSettingInfo()
        {
            var askAgain = await appSettingsService.GetBoolValue(Constants.AppSetting_TrackingConsent_AskAgain);
            var askAgainDays = await appSettingsService.GetIntValue(Constants.AppSetting_TrackingConsent_AskAgainDays, 30);

            // A true flag with a stored 14 gives "Yes, after 14 days".
            return askAgain ? $"Yes, after {askAgainDays} days" : "No";
        }
    }
}
