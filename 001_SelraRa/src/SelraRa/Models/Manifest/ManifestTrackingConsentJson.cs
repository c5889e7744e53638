/*
 * JSON shape of the tracking-consent block: whether it is enabled, whether to ask again, and after
 * how many days.
 */
using System.Text.Json.Serialization;

namespace SelraRa.Models.Manifest
{
    public class ManifestTrackingConsentJson
    {
        [JsonPropertyName("enabled")]
        public bool Enabled { get; set; }

        [JsonPropertyName("askAgain")]
        public bool AskAgain { get; set; }

        [JsonPropertyName("askAgainDays")]
        public int AskAgainDays { get; set; }
    }
}
