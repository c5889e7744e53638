/*
 * Consent values returned as JSON, with every field kept as a raw string and none of them parsed.
 */
using Newtonsoft.Json;

namespace SelraRa.Models.Consents
{
    public class ConsentWebViewJs
    {
        [JsonProperty("USPrivacy")]
        public string USPrivacy { get; set; }

        [JsonProperty("addtlString")]
        public string AddTlString { get; set; }

        /// <summary>
        /// Stored as text, so no date format is checked when the JSON is read.
        /// </summary>
        [JsonProperty("consentedDate")]
        public string ConsentedDate { get; set; }

        /// <summary>
        /// A single string, not a list. Splitting it is left to whoever reads it.
        /// </summary>
        [JsonProperty("groups")]
        public string Groups { get; set; }

        [JsonProperty("tcString")]
        public string TcString { get; set; }
    }
}
