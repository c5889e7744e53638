/*
 * Maps a story record from JSON through Newtonsoft attributes, where several keys differ from the
 * property names (storyid to Id, category to Section, weblink to AmpUrl, sharelink to ShareUrl).
 * Keys missing from the JSON leave strings and lists null and booleans false. The nested
 * superdashboard object carries a single title.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SelraRa.Models.Api.Stories
{
    public class StoryApi
    {
        [JsonProperty("storyid")]
        public string Id { get; set; }

        [JsonProperty("headline")]
        public string Headline { get; set; }

        [JsonProperty("deck")]
        public string Deck { get; set; }

        [JsonProperty("category")]
        public string Section { get; set; }

        /// <summary>
        /// A list even though the property name is singular, so it can hold zero, one or several
        /// URLs, or be null when the key is absent.
        /// </summary>
        [JsonProperty("image")]
        public List<string> ImageUrl { get; set; }

        [JsonProperty("weblink")]
        public string AmpUrl { get; set; }

        [JsonProperty("sharelink")]
        public string ShareUrl { get; set; }

        [JsonProperty("podcastRss")]
        public string PodcastRssUrl { get; set; }

        [JsonProperty("podcastSecuredRss")]
        public string PodcastSecuredRssUrl { get; set; }

        [JsonProperty("columnistimage")]
        public string ColumnistImage { get; set; }

        [JsonProperty("paywallArticleOn")]
        public bool PaywallArticleOn { get; set; }

        [JsonProperty("paywallArticlecountOn")]
        public bool PaywallArticleCountOn { get; set; }

        /// <summary>
        /// Free-form strings. Nothing here limits which labels can appear.
        /// </summary>
        [JsonProperty("labels")]
        public List<string> Labels { get; set; }

        /// <summary>
        /// Null when the JSON has no superdashboard object, so check it before reading Title.
        /// </summary>
        [JsonProperty("superdashboard")]
        public StorySuperdashboardApi Superdashboard { get; set; }
        
        [JsonProperty("color")]
        public string Color { get; set; }
    }

    public class StorySuperdashboardApi
    {
        [JsonProperty("superdashboardTitle")]
        public string Title { get; set; }
    }
}
