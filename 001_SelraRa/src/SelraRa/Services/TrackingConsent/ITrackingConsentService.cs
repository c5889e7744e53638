/*
 * Contract for showing and re-asking tracking consent, running a callback when consent is allowed
 * or the request completes, and reporting status text for display in settings.
 */
using System;
using System.Threading.Tasks;

namespace SelraRa.Services.TrackingConsent
{
    public interface ITrackingConsentService
    {
        Task ShowTrackingConsent(Func<Task> onAllowed);
        Task AskAgain();
        Task AskAgainOpenSettings();
        Task RequestTrackingConsent(Action completedAction);
        Task AskAgainCancel();
        Task<bool> IsEnabled();
        Task<string> GetCurrentStatus();
        Task<string> GetRequestedInfoSettingInfo();
        Task<string> GetAskAgainSettingInfo();
    }
}
