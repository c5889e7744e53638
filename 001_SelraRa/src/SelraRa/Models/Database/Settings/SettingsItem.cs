/*
 * A stored row holding the same fields as ManifestSettingsItemJson, plus a group name, a group
 * title and an Order value.
 */
namespace SelraRa.Models.Database.Settings
{
    public class SettingsItem : BaseDatabaseModel
    {
        public int Order { get; set; }

        public string GroupName { get; set; }

        public string GroupTitle { get; set; }

        public string Type { get; set; }

        public string Name { get; set; }

        public string Title { get; set; }

        public string Html { get; set; }

        public string Url { get; set; }
    }
}
