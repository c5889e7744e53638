/*
 * JSON shape of a manifest block with an enabled flag, a nested apiVersion object and an integer
 * reconsentNumber, which is 0 when the key is missing.
 */
using System.Text.Json.Serialization;

namespace SelraRa.Models.Manifest
{
    public class ManifestOneTrustJson
    {
        [JsonPropertyName("enabled")]
        public bool Enabled { get; set; }

        [JsonPropertyName("apiVersion")]
        public ManifestOneTrustVersionJson ApiVersion { get; set; }

        [JsonPropertyName("reconsentNumber")]
        public int ReconsentNumber { get; set; }
    }
}
