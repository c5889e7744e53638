/*
 * JSON shape of a manifest block holding two on/off flags, enabled and userAgentEnabled.
 */
using System.Text.Json.Serialization;

namespace SelraRa.Models.Manifest.Permutive
{
    public class ManifestPermutiveJson
    {
        [JsonPropertyName("enabled")]
        public bool Enabled { get; set; }

        [JsonPropertyName("userAgentEnabled")]
        public bool UserAgentEnabled { get; set; }
    }
}
