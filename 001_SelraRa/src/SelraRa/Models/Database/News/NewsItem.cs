/*
 * A SQLite row for one stored news entry, holding story text, links, paywall flags and ad settings
 * side by side. Labels are flattened into three bool columns and the image into one string,
 * because list properties don't map to sqlite-net columns.
 */
using System;

namespace SelraRa.Models.Database.News
{
    public class NewsItem : BaseDatabaseModel
    {
        /// <summary>
        /// A stored flag. Setting it keeps the row in the table rather than removing it.
        /// </summary>
        public bool IsDeleted { get; set; }

        /// <summary>
        /// A plain int column with no foreign-key attribute, so the database does not check that it
        /// matches an existing NewsGroup row.
        /// </summary>
        public int NewsGroupId { get; set; }

        public string SectionName { get; set; }

        public string SectionTitle { get; set; }

        public int Order { get; set; }

        public string StoryId { get; set; }
        
        public string Headline { get; set; }
        
        public string Deck { get; set; }
        
        public string ImageUrl { get; set; }
        
        public string AmpUrl { get; set; }
        
        public string ShareUrl { get; set; }
        
        public string PodcastRssUrl { get; set; }
        
        public string PodcastSecuredRssUrl { get; set; }
        
        public string ColumnistImage { get; set; }

        public bool PaywallArticleOn { get; set; }

        public bool PaywallArticleCountOn { get; set; }

        /// <summary>
        /// One column per known label. A label without its own column here can't be recorded on the
        /// row.
        /// </summary>
        public bool LabelsLive { get; set; }
        public bool LabelsLiveSport { get; set; }
        public bool LabelsLongread { get; set; }

        public string SuperdashboardTitle { get; set; }
        
        public string Color { get; set; }

        public string PhoneImage { get; set; }

        public string TabletImage { get; set; }

        /// <summary>
        /// All ad settings are free-form strings, so their format is not checked when stored.
        /// </summary>
        public string AdUnitPath { get; set; }
        public string AdSize { get; set; }
        public string AdTargeting { get; set; }
        public string AdTargetingGlobal { get; set; }
        public string AdTargetingSection { get; set; }
        public string AdTargetingSubsection { get; set; }

        public string NotificationLink { get; set; }

        /// <summary>
        /// A DateTime column. sqlite-net stores it according to its connection settings.
        /// </summary>
        public DateTime DateAdded { get; set; }
    }
}
