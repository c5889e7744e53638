/*
 * Holds one notification category row. Changing Status passes the new value, keyed by Name, to the
 * notifications service.
 */
using Xamarin.Forms;
using MvvmHelpers;
using SelraRa.Services.Notifications;

namespace SelraRa.ViewModels.Settings.Notifications
{
    public class SettingsNotificationsCellViewModel
    {
        readonly INotificationsService notificationsService;

        public SettingsNotificationsCellViewModel(string name, string title, string description, bool initStatus, bool firstStory)
        {
            notificationsService = DependencyService.Resolve<INotificationsService>();

            this.Name = name;
            this.Title = title;
            this.Description = description;
            // initStatus goes into the backing field, so constructing a row never calls the
            // service.
            this.status = initStatus;
            this.FirstStory = firstStory;
        }

        public string Name { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }

        private bool status;
        public bool Status
        {
            get => status;
            set
            {
                // The guard skips the service call when the same value is set again. This class
                // raises no change notification itself.
                if (status != value)
                {
                    status = value;
                    // The setter is synchronous and does not await the returned task.
                    Utils.SafeFireAndForget(notificationsService.SetNotificationCategory(Name, status));
                }
            }
        }

        public bool FirstStory { get; set; }
    }
}
