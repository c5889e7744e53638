/*
 * A SQLite row describing one news group: its position, section, type, title, color and link.
 */
namespace SelraRa.Models.Database.News
{
    public class NewsGroup : BaseDatabaseModel
    {
        public int Order { get; set; }

        public string SectionName { get; set; }

        public string Type { get; set; }

        public string Title { get; set; }

        public string Color { get; set; }

        public string Link { get; set; }
    }
}
