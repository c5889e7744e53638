/*
 * Declares a visits counter: record a story visit, check by story id whether a subscription is
 * required, current and remaining counts, and pruning old visits.
 */
using SelraRa.ViewModels.Stories;
using System.Threading.Tasks;

namespace SelraRa.Services.Subscriptions
{
    public interface ISubscriptionVisitsCounterService
    {
        Task AddVisit(StoryCellViewModel story);
        Task<bool> CheckIfSubscriptionRequired(string storyId);
        Task<int> GetCurrentVisitsCount();
        Task<int> GetCurrentLeftVisitsCount();
        Task RemoveOldVisits();
    }
}
