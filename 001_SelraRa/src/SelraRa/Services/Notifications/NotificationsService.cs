/*
 * Keeps the app's notification categories and notification-driven news items in the local database
 * in step with the push service. Category lists from the manifest are mirrored into
 * NotificationCategory rows. Each newly added category and every user toggle is reported to the
 * push delegate as a user.category tag, and login and subscription state are sent as further tags.
 * Incoming notification items with article URLs are rewritten into app links and stored as
 * NewsItem rows in the notifications section, which RemoveOldNotificationNews later prunes by
 * DateAdded. Push delegate failures are logged and swallowed, so local state still updates.
 */
using SelraRa.Infrastructure;
using SelraRa.Models.Database.News;
using SelraRa.Models.Database.Notifications;
using SelraRa.Models.Manifest;
using SelraRa.Models.Notifications;
using SelraRa.Services.AppDiagnostics;
using SelraRa.Services.AppSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SelraRa.Services.Notifications
{
    public class NotificationsService : INotificationsService
    {
        private IAppSettingsService appSettingsService;

        /// <summary>
        /// Serialises AddNotificationsNews so that overlapping calls cannot both see a StoryId as
        /// missing and insert it twice.
        /// </summary>
        private static SemaphoreSlim addNotificationNewsSemaphore;

        public NotificationsService()
        {
            appSettingsService = DependencyService.Resolve<IAppSettingsService>();
            addNotificationNewsSemaphore = new SemaphoreSlim(1, 1);
        }

        public async Task LoadNotificationCategories(List<ManifestNotificationsCategoryJson> notificationCategories)
        {
            // A null or empty category list turns the notifications feature off in settings and
            // leaves the stored categories untouched.
            if (notificationCategories == null || notificationCategories.Count == 0)
            {
                await appSettingsService.SetBoolValue("AppSetting_Notifications_Enabled", false);
                return;
            }

            await appSettingsService.SetBoolValue("AppSetting_Notifications_Enabled", true);

            foreach (var category in notificationCategories)
            {
                // Does not exist?
                var categoryNotExist = await (await App.Database.Collection<NotificationCategory>()).Where(w => w.Name == category.Name).CountAsync() == 0;

                // Only categories not already stored are inserted and tagged; an existing row
                // keeps its stored Order, Title and Status even if the manifest now differs.
                if (categoryNotExist)
                {
                    await App.Database.SaveEntityAsync(new NotificationCategory
                    {
                        Order = category.Order,
                        Name = category.Name,
                        Title = category.Title,
                        Description = category.Description,
                        Status = category.Status
                    });

                    try
                    {
                        DependencyService.Get<IXPushDelegate>().HitTag("user.category." + category.Name, category.Status ? "YES" : "NO");
                    }
                    catch (Exception ex)
                    {
                        AppDiagnosticsService.TrackError(ex, "XTremePush", "XTremePush_HitTag");
                    }
                }

                // Deletes every stored category whose name is absent from the incoming list. This
                // runs once per loop pass, but after the first pass there is nothing left to
                // remove.
                List<string> allCategoriesNames = notificationCategories.Select(s => s.Name).ToList();

                var buyCategoriesToRemove =
                    await(await App.Database.Collection<NotificationCategory>())
                    .Where(w => ! allCategoriesNames.Contains(w.Name))
                    .ToListAsync();

                foreach (var buyCategoryToRemove in buyCategoriesToRemove)
                {
                    await App.Database.DeleteEntityAsync(buyCategoryToRemove);
                }

                // Update not needed
            }
        }

        public async Task<List<NotificationCategory>> GetNotificationCategories()
        {
            return await (await App.Database.Collection<NotificationCategory>())
                .OrderBy(o => o.Order)
                .ToListAsync();
        }

        public async Task<NotificationCategory> GetNotificationCategoryByName(string name)
        {
            return await (await App.Database.Collection<NotificationCategory>()).Where(w => w.Name == name).FirstOrDefaultAsync();
        }

        public async Task SetNotificationCategory(string categoryName, bool status)
        {
            var category = await (await App.Database.Collection<NotificationCategory>()).Where(w => w.Name == categoryName).FirstOrDefaultAsync();

            if (category != null)
            {
                category.Status = status;
                await App.Database.SaveEntityAsync(category);
            }

            // The tag is sent even when no local row matches categoryName, so the push service can
            // hold a category the database does not.
            try
            {
                DependencyService.Get<IXPushDelegate>().HitTag("user.category." + categoryName, status ? "YES" : "NO");
            }
            catch (Exception ex)
            {
                AppDiagnosticsService.TrackError(ex, "XTremePush", "XTremePush_HitTag");
            }
        }

        public async Task SetUserSubscriptionStatus(bool login, bool subscription, bool force = true)
        {
            // A stored consent preference of false blocks all subscription tags; a missing
            // preference counts as consent.
            var allowNotifications = Preferences.Get("ONETRUST_C0003", true);

            if (!allowNotifications)
            {
                return;
            }

            var hit = true;

            // With force false, tags are sent only once: the SubscriptionStatusSent flag is set
            // after the first attempt, and later non-forced calls skip the hit.
            if (!force)
            {
                hit = !await appSettingsService.GetBoolValue("AppSetting_Notifications_SubscriptionStatusSent");
            }

            if (hit)
            {
                try
                {
                    DependencyService.Get<IXPushDelegate>().HitTag("user.subscription.login", login ? "YES" : "NO");
                    DependencyService.Get<IXPushDelegate>().HitTag("user.subscription.subscribed", subscription ? "YES" : "NO");
                }
                catch (Exception ex)
                {
                    AppDiagnosticsService.TrackError(ex, "XTremePush", "XTremePush_HitTag");
                }

                // The flag is set even when HitTag threw, because the exception is caught above.
                await appSettingsService.SetBoolValue("AppSetting_Notifications_SubscriptionStatusSent", true);
            }
        }

        public string GetXPDeviceId()
        {
            var deviceInfo = DependencyService.Get<IXPushDelegate>().GetDeviceInfo();

            // Returns the literal "Not found" when the delegate gives no device info or the info
            // lacks an XPushDeviceID entry.
            var deviceId = "Not found";

            if (deviceInfo != null)
            {
                if (deviceInfo.ContainsKey("XPushDeviceID"))
                {
                    deviceId = deviceInfo["XPushDeviceID"];
                }
            }

            return deviceId;
        }

        public bool NotificationsEnabledInSystemSettings()
        {
            return DependencyService.Get<INotificationsPlatformService>().GetApplicationNotificationSettings();
        }

        public async Task AddNotificationsNews(List<NotificationsNewsItem> items)
        {
            if (items == null || items.Count == 0)
            {
                return;
            }

            // Without internet access the items are dropped, not queued; a later call must pass
            // them again.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                // No Internet
                return;
            }

            await addNotificationNewsSemaphore.WaitAsync();

            try
            {
                foreach (var item in items)
                {
                    // To support *.ampproject.org
                    var url = item.Url.ToLower().Replace(Constants.App_AppUrlScheme + ":", "https:");

                    // Supported URL?
                    if (Uri.TryCreate(url, UriKind.Absolute, out var uri))
                    {
                        var collection = HttpUtility.ParseQueryString(uri.Query);

                        // Only article URLs containing arid- followed by digits and .html are
                        // stored; anything else, including URLs that fail Uri parsing, is skipped
                        // silently.
                        Match matchId = Regex.Match(uri.ToString().ToLowerInvariant(), @"arid-(\d+)\.html");

                        // Supported URL?
                        if (matchId.Success)
                        {
                            if (collection.AllKeys.Contains("type"))
                            {
                                url = url.Replace("type=" + collection["type"], "type=app");
                            }
                            else if (url.Contains("?"))
                            {
                                url += "&type=app";
                            }
                            else
                            {
                                url += "?type=app";
                            }

                            var shareUrl = url.Substring(0, url.IndexOf("?"));

                            // Story ids are the item Id with an xp prefix; if a NewsItem with that
                            // id already exists, the item is skipped, so repeated deliveries are
                            // stored once.
                            var storyId = "xp" + item.Id;

                            // Already in DB?
                            var exists = await (await App.Database.Collection<NewsItem>()).Where(w => w.StoryId == storyId).CountAsync() > 0;
                            if (!exists)
                            {
                                // The notification description becomes the headline and its title
                                // becomes the deck; DateAdded drives the 14-day pruning below.
                                var entityData = new NewsItem
                                {
                                    SectionName = "notifications",
                                    SectionTitle = "ALERT",
                                    StoryId = storyId,
                                    Headline = item.Description.Trim(),
                                    Deck = item.Title.Trim(),
                                    AmpUrl = url,
                                    ShareUrl = shareUrl,
                                    DateAdded = DateTime.Now
                                };

                                await App.Database.SaveEntityAsync(entityData);
                            }
                        }
                    }
                }
            }
            finally
            {
                addNotificationNewsSemaphore.Release();
            }
        }

        public async Task RemoveOldNotificationNews()
        {
            // Removes notification-section news whose DateAdded is more than 14 days before now,
            // measured in local time.
            var olderThan = DateTime.Now.AddDays(-14);
            await(await App.Database.Collection<NewsItem>())
                .Where(w => w.SectionName == "notifications" && w.DateAdded < olderThan)
                .DeleteAsync();
        }
    }
}
