/*
 * Records which paywalled stories a non-subscriber has opened and counts them within the window
 * given by SubscriptionService.SubscriptionSpan, to decide whether the free-visit limit has been
 * reached. Each story is stored once, so reopening a story never uses up another visit.
 * RemoveOldVisits prunes records older than 14 days.
 */
using SelraRa.Models.Database.Subscription;
using SelraRa.Services.AppSettings;
using SelraRa.ViewModels.Stories;
using Plugin.LatestVersion;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SelraRa.Services.Subscriptions
{
    public class SubscriptionVisitsCounterService : ISubscriptionVisitsCounterService
    {
        private readonly IAppSettingsService appSettingsService;

        public SubscriptionVisitsCounterService()
        {
            appSettingsService = DependencyService.Resolve<IAppSettingsService>();
        }

        public async Task AddVisit(StoryCellViewModel story)
        {
            if (!SubscriptionService.SubscriptionEnabled || SubscriptionService.IsSubscribed || !story.PaywallArticleOn)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(story.StoryId))
            {
                return;
            }

            var exists = await (await App.Database.Collection<SubscriptionStoryVisit>()).Where(w => w.StoryId == story.StoryId).CountAsync() > 0;

            if (exists)
            {
                return;
            }

            var storyVisit = new SubscriptionStoryVisit
            {
                StoryId = story.StoryId,
                VisitDate = DateTime.Now
            };

            // Called with an empty id, this recomputes CurrentSubscriptionVisitsLeft from the
            // visits stored so far, before the new visit is saved, so the figure does not yet
            // include this story.
            await CheckIfSubscriptionRequired("");
            await App.Database.SaveEntityAsync(storyVisit);
        }

        public async Task<bool> CheckIfSubscriptionRequired(string storyId)
        {
            if (!SubscriptionService.SubscriptionEnabled)
            {
                return false;
            }

            var storyExists = await (await App.Database.Collection<SubscriptionStoryVisit>()).Where(w => w.StoryId == storyId).CountAsync() > 0;

            // A story that was already visited stays readable even after the limit is reached.
            if (storyExists)
            {
                return false;
            }

            var currentVisitsCount = await GetCurrentVisitsCount();

            // With a limit of 5, seven visits in the window give 0 left and a result of true;
            // three visits give 2 left and a result of false.
            SubscriptionService.CurrentSubscriptionVisitsLeft = Math.Max(SubscriptionService.SubscriptionVisits - currentVisitsCount, 0);

            return currentVisitsCount >= SubscriptionService.SubscriptionVisits;
        }

        public async Task<int> GetCurrentVisitsCount()
        {
            // SubscriptionSpan is negative, so adding it moves the cutoff back in time, and only
            // visits after that cutoff count.
            var limitDate = DateTime.Now.Add(SubscriptionService.SubscriptionSpan);

            return await (await App.Database.Collection<SubscriptionStoryVisit>()).Where(w => w.VisitDate > limitDate).CountAsync();
        }

        public async Task<int> GetCurrentLeftVisitsCount()
        {
            var limitDate = DateTime.Now.Add(SubscriptionService.SubscriptionSpan);

            var currentVisitsCount = await (await App.Database.Collection<SubscriptionStoryVisit>()).Where(w => w.VisitDate > limitDate).CountAsync();

            return Math.Max(SubscriptionService.SubscriptionVisits - currentVisitsCount, 0);
        }

        public async Task RemoveOldVisits()
        {
            // The 14-day pruning is fixed and does not depend on the subscription window.
            var olderThan = DateTime.Now.AddDays(-14);
            await (await App.Database.Collection<SubscriptionStoryVisit>()).Where(w => w.VisitDate < olderThan).DeleteAsync();
        }
    }
}
