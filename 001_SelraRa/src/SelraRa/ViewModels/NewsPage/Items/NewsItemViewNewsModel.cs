/*
 * Builds the bindable form of one news story from a NewsItem. Most text fields are copied as they
 * are. The label flags and paywall flags are turned into ready-made prefix strings, so a template
 * can join them in front of the headline without its own logic. A section-level premium flag
 * passed by the caller can mark every story in that section as premium.
 */
using SelraRa.Models.Database.News;

namespace SelraRa.ViewModels.News.Items
{
    public class NewsItemViewNewsModel
    {
        public bool IsDeleted { get; set; }

        public string SectionTitle { get; set; }

        public string StoryId { get; set; }

        public string Headline { get; set; }

        public string Deck { get; set; }

        public string ImageUrl { get; set; }

        public string ColumnistImage { get; set; }

        public string LabelsLiveTitle { get; set; }

        public string LabelsLiveSportTitle { get; set; }

        public string LabelsLongreadTitle { get; set; }

        public string SuperdashboardTitle { get; set; }

        public bool IsPremium { get; set; }
        
        public string IsPremiumTitle { get; set; }

        public NewsItemViewNewsModel(NewsItem item, bool isSectionPremium = false)
        {
            IsDeleted = item.IsDeleted;

            SectionTitle = item.SectionTitle;
            StoryId = item.StoryId;
            Headline = item.Headline;
            Deck = item.Deck;
            ImageUrl = item.ImageUrl;
            ColumnistImage = item.ColumnistImage;
            SuperdashboardTitle = item.SuperdashboardTitle;

            // Each label is either its prefix text or an empty string, never null, so joining it
            // with the headline never shows a stray word.
            LabelsLiveTitle = item.LabelsLive ? "● Live: " : string.Empty;
            LabelsLiveSportTitle = item.LabelsLiveSport ? "● Live Sport: " : string.Empty;
            LabelsLongreadTitle = item.LabelsLongread ? "Longread / " : string.Empty;
            
            // A section marked premium wins outright. Otherwise a story is premium only when the
            // paywall is on and counting is off. For example, PaywallArticleOn true with
            // PaywallArticleCountOn true gives false.
            IsPremium = isSectionPremium || (item.PaywallArticleOn && !item.PaywallArticleCountOn);
            IsPremiumTitle = IsPremium ? "! " : string.Empty;
        }
    }
}
