/*
 * A SQLite row for one section, holding its parent link by name, display data and three visibility
 * or premium flags.
 */
namespace SelraRa.Models.Database.Sections
{
    public class Section : BaseDatabaseModel
    {
        public int Order { get; set; }

        /// <summary>
        /// Links to the parent by name, not by Id, so renaming a section breaks this link for its
        /// children.
        /// </summary>
        public string ParentSectionName { get; set; }

        public string Name { get; set; }

        public string ParentSectionTitle { get; set; }

        public string Title { get; set; }

        public string Color { get; set; }

        public string Url { get; set; }

        public string Type { get; set; }

        public bool IsPremium { get; set; }

        public bool IsPremiumBadge { get; set; }

        public bool IsHidden { get; set; }
    }
}
