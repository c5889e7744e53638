/*
 * Declares subscription checks: load settings with an optional relogin and login type, reload
 * saved status, and ask whether a story needs a subscription. The premium check is synchronous and
 * the non-premium one async. A further call asks whether to show a visits counter.
 */
using SelraRa.ViewModels.Stories;
using System.Threading.Tasks;

namespace SelraRa.Services.Subscriptions
{
    public interface ISubscriptionService
    {
        Task LoadSubscriptionSettings(bool relogin = false, string reloginLoginType = "naviga");
        Task ReloadSavedSubscriptionStatus();
        Task<bool> CheckIfSubscriptionRequiredForNotPremium(StoryCellViewModel story);
        bool CheckIfSubscriptionRequiredForPremium(StoryCellViewModel story);
        Task<bool> ShouldShowVisitsCounter(StoryCellViewModel story);
    }
}
