/*
 * A stored row holding the same fields as ManifestNotificationsCategoryJson: order, name, title,
 * description and status.
 */
namespace SelraRa.Models.Database.Notifications
{
    public class NotificationCategory : BaseDatabaseModel
    {
        public int Order { get; set; }

        public string Name { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public bool Status { get; set; }
    }
}
