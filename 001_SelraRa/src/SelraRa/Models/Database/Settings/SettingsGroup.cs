/*
 * A SQLite row naming one settings group, with its order and display title.
 */
namespace SelraRa.Models.Database.Settings
{
    public class SettingsGroup : BaseDatabaseModel
    {
        public int Order { get; set; }

        public string GroupName { get; set; }

        public string GroupTitle { get; set; }
    }
}
