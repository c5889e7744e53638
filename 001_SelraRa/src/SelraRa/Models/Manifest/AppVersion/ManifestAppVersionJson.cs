/*
 * App-version settings from the manifest, read with System.Text.Json. SuggestUpdate defaults to
 * false when the key is missing.
 */
using System.Text.Json.Serialization;

namespace SelraRa.Models.Manifest.AppVersion
{
    public class ManifestAppVersionJson
    {
        [JsonPropertyName("suggestUpdate")]
        public bool SuggestUpdate { get; set; }

        /// <summary>
        /// Versions are kept as strings, so any comparison has to parse them first.
        /// </summary>
        [JsonPropertyName("minAndroidVersion")]
        public string MinAndroidVersion { get; set; }

        [JsonPropertyName("minIosVersion")]
        public string MinIosVersion { get; set; }
    }
}
