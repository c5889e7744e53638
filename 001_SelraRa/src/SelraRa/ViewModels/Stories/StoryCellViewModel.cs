/*
 * Holds one story's display and paywall data for the stories pager, built from a database NewsItem
 * and turned back into one when bookmarked. Only SubscriptionRequired and PremiumRequired raise
 * change notifications. The rest are plain auto-properties, so changing them after binding does
 * not update the view.
 */
using System;
using SelraRa.Models.Database.News;
using MvvmHelpers;
using MvvmHelpers.Commands;

namespace SelraRa.ViewModels.Stories
{
    public class StoryCellViewModel : BaseViewModel, ICloneable
    {
        public string StoryId { get;  set; }
        public string SectionTitle { get;  set; }
        public string Headline { get;  set; }
        public string Deck { get;  set; }
        public string ImageUrl { get;  set; }
        public string AmpUrl { get;  set; }
        public string ShareUrl { get;  set; }
        public string PodcastRssUrl { get;  set; }
        public bool Visited { get;  set; }
        public bool PaywallArticleOn { get;  set; }
        public bool PaywallArticleCountOn { get;  set; }
        public bool ShouldRefreshPaywallParameters { get;  set; }
        private bool subscriptionRequired;
        public bool SubscriptionRequired { 
            get => this.subscriptionRequired;
            set => SetProperty(ref this.subscriptionRequired, value);
        }
        private bool premiumRequired;
        public bool PremiumRequired { 
            get => this.premiumRequired;
            set => SetProperty(ref this.premiumRequired, value);
        }

        public StoryCellViewModel() { }

        /// <summary>
        /// A premium section overrides the item's paywall flags. With isSectionPremium true,
        /// PaywallArticleOn is true and PaywallArticleCountOn false, whatever the item says; with
        /// it false, both are copied from the item. Visited and the two required flags start false.
        /// </summary>
        public StoryCellViewModel(NewsItem item, bool isSectionPremium = false, bool shouldRefreshPaywallParameters = false)
        {
            this.StoryId = item.StoryId;
            this.SectionTitle = item.SectionTitle;
            this.Headline = item.Headline;
            this.Deck = item.Deck;
            this.ImageUrl = item.ImageUrl;
            this.AmpUrl = item.AmpUrl;
            this.ShareUrl = item.ShareUrl;
            this.PodcastRssUrl = item.PodcastRssUrl;
            this.PaywallArticleOn = isSectionPremium || item.PaywallArticleOn;
            this.PaywallArticleCountOn = !isSectionPremium && item.PaywallArticleCountOn;
            this.ShouldRefreshPaywallParameters = shouldRefreshPaywallParameters;
        }

        /// <summary>
        /// Copies the content and paywall fields only. SectionName is left for the caller to set,
        /// and Visited, ShouldRefreshPaywallParameters and the required flags are not carried over.
        /// </summary>
        public NewsItem CreateBookmarkItem() 
        {
            return new NewsItem
            {
                StoryId = this.StoryId,
                SectionTitle = this.SectionTitle,
                Headline = this.Headline,
                Deck = this.Deck,
                ImageUrl = this.ImageUrl,
                AmpUrl = this.AmpUrl,
                ShareUrl = this.ShareUrl,
                PodcastRssUrl = this.PodcastRssUrl,
                PaywallArticleOn = this.PaywallArticleOn,
                PaywallArticleCountOn = this.PaywallArticleCountOn
            };
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy: every instance field, inherited ones included, is
        /// copied by value or by reference.
        /// </summary>
        public object Clone() 
        {
            return this.MemberwiseClone();
        }
    }
}
