/*
 * Declares rate-app steps: count a visit, request a review, two settings info strings, an enabled
 * check, and a rate action.
 */
using System.Threading.Tasks;

namespace SelraRa.Services.RateApp
{
    public interface IRateAppService
    {
        Task AddVisitForRateAppCounter();
        Task RequestReview();
        Task<string> GetVisitsSettingsInfo();
        Task<string> GetCrashFreeSettingsInfo();
        Task<bool> IsEnabled();
        void RateApp();
    }
}
