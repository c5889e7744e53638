/*
 * One ad slot read with System.Text.Json attributes. Newtonsoft ignores these attributes, so the
 * mapping only works with System.Text.Json.
 */
using System.Text.Json.Serialization;

namespace SelraRa.Models.Manifest.AppVersion
{
    public class ManifestAdsSlotJson
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("unitPath")]
        public string UnitPath { get; set; }

        /// <summary>
        /// Size and targeting stay as raw strings and are not parsed here.
        /// </summary>
        [JsonPropertyName("size")]
        public string Size { get; set; }

        [JsonPropertyName("targeting")]
        public string Targeting { get; set; }
    }
}
