/*
 * Root shape of the manifest JSON for System.Text.Json. It holds a version number, lists of
 * sections and settings groups, and one nested object each for notifications, consent,
 * subscription, rating, superdashboard, app version, tracking consent, ads and another analytics
 * block. Matching is case-sensitive by default, so each JSON key must match its JsonPropertyName
 * exactly. Any object missing from the JSON stays null, and Version stays 0.
 */
using SelraRa.Models.Manifest.AppVersion;
using SelraRa.Models.Manifest.Permutive;
using SelraRa.Models.Manifest.Subscriptions;
using SelraRa.Models.Manifest.Superdashboard;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace SelraRa.Models.Manifest
{
    public class ManifestJson
    {
        [JsonPropertyName("version")]
        public int Version { get; set; }

        /// <summary>
        /// Null when the key is absent and empty for an empty array, so callers iterating it should
        /// handle both.
        /// </summary>
        [JsonPropertyName("sections")]
        public List<ManifestSectionJson> Sections { get; set; }

        [JsonPropertyName("settings")]
        public List<ManifestSettingsGroupJson> Settings { get; set; }

        [JsonPropertyName("notifications")]
        public ManifestNotificationsJson Notifications { get; set; }

        [JsonPropertyName("oneTrust")]
        public ManifestOneTrustJson OneTrust { get; set; }

        [JsonPropertyName("subscription")]
        public ManifestSubscriptionJson Subscription { get; set; }

        [JsonPropertyName("rateApp")]
        public ManifestRateAppJson RateApp { get; set; }

        [JsonPropertyName("superdashboard")]
        public ManifestSuperdashboardJson Superdashboard { get; set; }

        [JsonPropertyName("appVersion")]
        public ManifestAppVersionJson AppVersion { get; set; }

        [JsonPropertyName("trackingConsent")]
        public ManifestTrackingConsentJson TrackingConsent { get; set; }

        [JsonPropertyName("ads")]
        public ManifestAdsJson Ads { get; set; }

        [JsonPropertyName("permutive")]
        public ManifestPermutiveJson Permutive { get; set; }
    }

    /// <summary>
    /// Deserializing into this type reads only the version key. System.Text.Json skips unknown keys
    /// by default, so the rest of the manifest is ignored.
    /// </summary>
    public class ManifestVersionJson
    {
        [JsonPropertyName("version")]
        public int Version { get; set; }
    }

    /// <summary>
    /// Wraps the category list in an object, matching the nested notifications key in the JSON.
    /// </summary>
    public class ManifestNotificationsJson
    {
        [JsonPropertyName("categories")]
        public List<ManifestNotificationsCategoryJson> Categories { get; set; }
    }

    /// <summary>
    /// Maps the JSON key ios to the property iOS. Only the attribute value decides the key.
    /// </summary>
    public class ManifestOneTrustVersionJson
    {
        [JsonPropertyName("android")]
        public string Android { get; set; }

        [JsonPropertyName("ios")]
        public string iOS { get; set; }
    }

    /// <summary>
    /// Holds ad targeting as one string, null when the key is absent.
    /// </summary>
    public class ManifestSectionAdsJson
    {
        [JsonPropertyName("targeting")]
        public string Targeting { get; set; }
    }

    /// <summary>
    /// Holds only the API URL, null when the key is absent.
    /// </summary>
    public class ManifestWidgetJson
    {
        [JsonPropertyName("apiUrl")]
        public string ApiUrl { get; set; }
    }
}
