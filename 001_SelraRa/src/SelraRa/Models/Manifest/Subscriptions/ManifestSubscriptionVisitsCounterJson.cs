/*
 * Settings for a visit counter: a count, a span given as a unit string plus a number, and a
 * subscribe URL for each platform.
 */
using System.Text.Json.Serialization;

namespace SelraRa.Models.Manifest.Subscriptions
{
    public class ManifestSubscriptionVisitsCounterJson
    {
        /// <summary>
        /// Defaults to 0 when the key is missing, as does SpanValue.
        /// </summary>
        [JsonPropertyName("visits")]
        public int Visits { get; set; }

        /// <summary>
        /// A free-form string, so unknown units are not rejected when the JSON is read.
        /// </summary>
        [JsonPropertyName("spanUnit")]
        public string SpanUnit { get; set; }

        [JsonPropertyName("spanValue")]
        public int SpanValue { get; set; }

        [JsonPropertyName("subscribeUrlAndroid")]
        public string SubscribeUrlAndroid { get; set; }

        [JsonPropertyName("subscribeUrlIos")]
        public string SubscribeUrlIos { get; set; }
    }
}
