/*
 * Reports whether the user has allowed notifications for this app, using the AndroidX
 * compatibility manager, and is registered with the Xamarin.Forms DependencyService so shared code
 * can resolve it.
 */
using Android.App;
using AndroidX.Core.App;
using SelraRa.Services.Notifications;

[assembly: Xamarin.Forms.Dependency(typeof(SelraRa.Droid.Infrastructure.PushNotifications.NotificationsPlatformService))]

namespace SelraRa.Droid.Infrastructure.PushNotifications
{
    public class NotificationsPlatformService : INotificationsPlatformService
    {
        public bool GetApplicationNotificationSettings()
        {
            var notManager = NotificationManagerCompat.From(Application.Context);
            return notManager.AreNotificationsEnabled();
        }
    }
}
