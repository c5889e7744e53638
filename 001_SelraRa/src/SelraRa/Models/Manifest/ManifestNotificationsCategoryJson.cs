/*
 * JSON shape of one notification category in the manifest. Each key is mapped explicitly, so the
 * camelCase names bind even though System.Text.Json is case-sensitive by default.
 */
using System.Text.Json.Serialization;

namespace SelraRa.Models.Manifest
{
    public class ManifestNotificationsCategoryJson
    {
        [JsonPropertyName("order")]
        public int Order { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("title")]
        public string Title { get; set; }

        [JsonPropertyName("description")]
        public string Description { get; set; }

        [JsonPropertyName("status")]
        public bool Status { get; set; }
    }
}
