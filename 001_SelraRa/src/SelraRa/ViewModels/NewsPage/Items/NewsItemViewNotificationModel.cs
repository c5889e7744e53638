/*
 * Backs a row that lets the user subscribe to a notification category. It holds display texts and
 * the category link from a NewsItem. Changing Status passes the new value to the notifications
 * service without waiting for it.
 */
using System.ComponentModel;
using SelraRa.Models.Database.News;
using SelraRa.Services.Notifications;
using MvvmHelpers;
using Xamarin.Forms;

namespace SelraRa.ViewModels.News.Items
{
    public class NewsItemViewNotificationModel
    {
        private readonly INotificationsService notificationsService;

        /// <summary>
        /// Starts false; the constructor does not query the service, so the switch shows off until
        /// Status is set.
        /// </summary>
        private bool status;

        public string Title { get; set; }

        public string Description { get; set; }

        public string Link { get; set; }

        public bool Status
        {
            get => status;
            set => setStatus(value);
        }

        public NewsItemViewNotificationModel(NewsItem item, string title, string description)
        {
            // Resolved from the Xamarin.Forms DependencyService, so an implementation must be
            // registered before the first row is built.
            notificationsService = DependencyService.Resolve<INotificationsService>();

            Link = item.NotificationLink;
            Title = title;
            Description = description;
        }

        #region Private methods

        /// <summary>
        /// Only a real change is passed on: setting the value it already holds does nothing, so
        /// repeated binding updates do not send the same request again. The service call is started
        /// and not awaited, so this setter returns before the change is saved.
        /// </summary>
        private void setStatus(bool value)
        {
            if (value != status)
            {
                status = value;

                Utils.SafeFireAndForget(notificationsService.SetNotificationCategory(Link, status), null, false);
            }
        }

        #endregion
    }
}
