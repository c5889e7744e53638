/*
 * JSON shape of the rate-app block: an enabled flag and two integers, visits and crashFree, each 0
 * if omitted.
 */
using System.Text.Json.Serialization;

namespace SelraRa.Models.Manifest
{
    public class ManifestRateAppJson
    {
        [JsonPropertyName("enabled")]
        public bool Enabled { get; set; }

        [JsonPropertyName("visits")]
        public int Visits { get; set; }

        [JsonPropertyName("crashFree")]
        public int CrashFree { get; set; }
    }
}
