/*
 * JSON shape of the manifest's settings: groups with a name and a title, each holding items that
 * have a type, a name, a title and optional HTML and URL strings.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace SelraRa.Models.Manifest
{
    public class ManifestSettingsGroupJson
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("title")]
        public string Title { get; set; }

        /// <summary>
        /// Null rather than an empty list when the items key is missing, so readers have to check
        /// for null before looping.
        /// </summary>
        [JsonPropertyName("items")]
        public List<ManifestSettingsItemJson> Items { get; set; }
    }

    public class ManifestSettingsItemJson
    {
        [JsonPropertyName("type")]
        public string Type { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("title")]
        public string Title { get; set; }

        [JsonPropertyName("html")]
        public string Html { get; set; }

        [JsonPropertyName("url")]
        public string Url { get; set; }
    }
}
