/*
 * Holds a single color string for the superdashboard, read with System.Text.Json.
 */
using System.Text.Json.Serialization;

namespace SelraRa.Models.Manifest.Superdashboard
{
    public class ManifestSuperdashboardJson
    {
        [JsonPropertyName("mainColor")]
        public string MainColor { get; set; }
    }
}
