/*
 * JSON shape of the subscription block: an enabled flag, a type string, a relogin number, and
 * three nested objects, one for a visits counter and one for each of two sign-in configurations. A
 * nested object whose key is missing stays null.
 */
using System.Text.Json.Serialization;

namespace SelraRa.Models.Manifest.Subscriptions
{
    public class ManifestSubscriptionJson
    {
        [JsonPropertyName("enabled")]
        public bool Enabled { get; set; }

        [JsonPropertyName("type")]
        public string Type { get; set; }

        [JsonPropertyName("reloginNumber")]
        public int ReloginNumber { get; set; }

        [JsonPropertyName("visitsCounter")]
        public ManifestSubscriptionVisitsCounterJson VisitsCounter { get; set; }

        [JsonPropertyName("naviga")]
        public ManifestSubscriptionNavigaJson Naviga { get; set; }

        [JsonPropertyName("auth0")]
        public ManifestSubscriptionAuth0Json Auth0 { get; set; }
    }

    /// <summary>
    /// Sign-in settings: one domain plus separate client IDs for iOS and Android, so each platform
    /// reads its own ID.
    /// </summary>
    public class ManifestSubscriptionAuth0Json
    {
        [JsonPropertyName("domain")]
        public string Domain { get; set; }

        [JsonPropertyName("iosClientId")]
        public string IosClientId { get; set; }

        [JsonPropertyName("androidClientId")]
        public string AndroidClientId { get; set; }
    }
}
