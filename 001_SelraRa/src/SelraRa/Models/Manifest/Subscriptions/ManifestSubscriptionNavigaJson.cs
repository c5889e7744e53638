/*
 * Subscription service settings read with System.Text.Json. Every value is a string, and any key
 * missing from the JSON leaves its property null.
 */
using System.Text.Json.Serialization;

namespace SelraRa.Models.Manifest.Subscriptions
{
    public class ManifestSubscriptionNavigaJson
    {
        /// <summary>
        /// An absolute or relative URL is not enforced here, since the value is stored as given.
        /// </summary>
        [JsonPropertyName("url")]
        public string Url { get; set; }

        [JsonPropertyName("mediaGroupCode")]
        public string MediaGroupCode { get; set; }

        [JsonPropertyName("clientCode")]
        public string ClientCode { get; set; }

        [JsonPropertyName("paperCode")]
        public string PaperCode { get; set; }

        [JsonPropertyName("sourceSystem")]
        public string SourceSystem { get; set; }

        [JsonPropertyName("entitlementCode")]
        public string EntitlementCode { get; set; }
    }
}
