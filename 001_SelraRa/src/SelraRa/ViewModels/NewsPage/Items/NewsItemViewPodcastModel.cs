/*
 * Builds the bindable form of one podcast entry from a NewsItem, with both feed URLs and a premium
 * marker. It works out the marker in the same way as the news model, but without a section
 * override.
 */
using SelraRa.Models.Database.News;

namespace SelraRa.ViewModels.News.Items
{
    public class NewsItemViewPodcastModel
    {
        public string StoryId { get; set; }

        public string Headline { get; set; }

        public string Deck { get; set; }

        public string ImageUrl { get; set; }

        public string PodcastRssUrl { get; set; }

        public string PodcastSecuredRssUrl { get; set; }

        public bool IsPremium { get; set; }

        public string IsPremiumTitle { get; set; }

        public NewsItemViewPodcastModel(NewsItem item)
        {
            StoryId = item.StoryId;
            Headline = item.Headline;
            Deck = item.Deck;
            ImageUrl = item.ImageUrl;
            PodcastRssUrl = item.PodcastRssUrl;
            PodcastSecuredRssUrl = item.PodcastSecuredRssUrl;

            // Premium only when the paywall is on and counting is off; PaywallArticleOn true with
            // PaywallArticleCountOn false gives true and the "! " prefix.
            IsPremium = item.PaywallArticleOn && !item.PaywallArticleCountOn;
            IsPremiumTitle = IsPremium ? "! " : "";
        }
    }
}
