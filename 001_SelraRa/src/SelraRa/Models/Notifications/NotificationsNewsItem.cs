/*
 * A plain holder for a notification news item's id, title, description and URL.
 */
namespace SelraRa.Models.Notifications
{
    public class NotificationsNewsItem
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string Url { get; set; }
    }
}
