/*
 * JSON shape of a manifest section and its content items. A section can contain sections:
 * Subsections and HiddenSubsections hold further ManifestSectionJson objects, so sections can nest
 * to any depth. Each level can carry its own content list and ads block. Colours and URLs are kept
 * as plain strings at every level.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace SelraRa.Models.Manifest
{
    public class ManifestSectionJson
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("title")]
        public string Title { get; set; }

        [JsonPropertyName("color")]
        public string Color { get; set; }

        [JsonPropertyName("url")]
        public string Url { get; set; }

        [JsonPropertyName("type")]
        public string Type { get; set; }

        [JsonPropertyName("isPremium")]
        public bool IsPremium { get; set; }

        [JsonPropertyName("isPremiumBadge")]
        public bool IsPremiumBadge { get; set; }

        [JsonPropertyName("content")]
        public List<ManifestSectionContentJson> Content { get; set; }

        /// <summary>
        /// A list that is absent from the JSON stays null rather than empty, so code walking the
        /// tree has to check for null.
        /// </summary>
        [JsonPropertyName("subsections")]
        public List<ManifestSectionJson> Subsections { get; set; }

        [JsonPropertyName("hiddenSubsections")]
        public List<ManifestSectionJson> HiddenSubsections { get; set; }

        [JsonPropertyName("ads")]
        public ManifestSectionAdsJson Ads { get; set; }
    }

    public class ManifestSectionContentJson
    {
        [JsonPropertyName("type")]
        public string Type { get; set; }

        [JsonPropertyName("title")]
        public string Title { get; set; }

        [JsonPropertyName("link")]
        public string Link { get; set; }

        [JsonPropertyName("color")]
        public string Color { get; set; }

        [JsonPropertyName("apiUrl")]
        public string ApiUrl { get; set; }

        /// <summary>
        /// Nullable, so a missing count can be told apart from an explicit 0.
        /// </summary>
        [JsonPropertyName("count")]
        public int? Count { get; set; }

        [JsonPropertyName("phoneImage")]
        public string PhoneImage { get; set; }

        [JsonPropertyName("tabletImage")]
        public string TabletImage { get; set; }

        /// <summary>
        /// Free-text targeting for this one content item, kept separate from the section's ads
        /// block.
        /// </summary>
        [JsonPropertyName("adTargeting")]
        public string AdTargeting { get; set; }
    }
}
