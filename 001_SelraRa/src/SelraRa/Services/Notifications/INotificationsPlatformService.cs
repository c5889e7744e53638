/*
 * Declares one platform query that returns the app's notification setting as bool.
 */
namespace SelraRa.Services.Notifications
{
    public interface INotificationsPlatformService
    {
        bool GetApplicationNotificationSettings();
    }
}
