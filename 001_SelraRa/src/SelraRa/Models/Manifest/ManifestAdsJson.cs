/*
 * JSON shape of the manifest's ads block: an on/off flag and a list of ad slots.
 */
using SelraRa.Models.Manifest.AppVersion;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace SelraRa.Models.Manifest
{
    public class ManifestAdsJson
    {
        [JsonPropertyName("enabled")]
        public bool Enabled { get; set; }

        [JsonPropertyName("slots")]
        public List<ManifestAdsSlotJson> Slots { get; set; }
    }
}
