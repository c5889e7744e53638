/*
 * A SQLite row for one content block within a section, named by SectionName. It stores the source
 * URL, an optional count, images and ad settings.
 */
namespace SelraRa.Models.Database.Sections
{
    public class SectionContent : BaseDatabaseModel
    {
        /// <summary>
        /// Refers to a section by name and not by Id, so the link relies on matching strings.
        /// </summary>
        public string SectionName { get; set; }

        public int Order { get; set; }

        public string Type { get; set; }

        public string Title { get; set; }

        public string Link { get; set; }

        public string Color { get; set; }

        public string ApiUrl { get; set; }

        /// <summary>
        /// Nullable, so a missing count is stored as NULL and stays distinct from an explicit 0.
        /// </summary>
        public int? Count { get; set; }

        public string PhoneImage { get; set; }

        public string TabletImage { get; set; }

        public string AdUnitPath { get; set; }
        public string AdSize { get; set; }
        public string AdTargeting { get; set; }
        public string AdTargetingGlobal { get; set; }
        public string AdTargetingSection { get; set; }
        public string AdTargetingSubsection { get; set; }
    }
}
