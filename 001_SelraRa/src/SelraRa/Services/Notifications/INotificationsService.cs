/*
 * Declares notification handling. It loads categories from manifest JSON items and reads them all
 * or by name. It switches a category by name and passes login and subscription state, with force
 * defaulting to true. It also exposes a device id and a system-settings check, and adds news items
 * or removes old ones.
 */
using SelraRa.Models.Database.Notifications;
using SelraRa.Models.Manifest;
using SelraRa.Models.Notifications;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SelraRa.Services.Notifications
{
    public interface INotificationsService
    {
        Task LoadNotificationCategories(List<ManifestNotificationsCategoryJson> notificationCategories);
        Task<List<NotificationCategory>> GetNotificationCategories();
        Task<NotificationCategory> GetNotificationCategoryByName(string name);
        Task SetNotificationCategory(string categoryName, bool status);
        Task SetUserSubscriptionStatus(bool login, bool subscription, bool force = true);
        string GetXPDeviceId();
        bool NotificationsEnabledInSystemSettings();
        Task AddNotificationsNews(List<NotificationsNewsItem> items);
        Task RemoveOldNotificationNews();
    }
}
