/*
 * Banner text and button settings read from JSON with Newtonsoft. Each of the three buttons pairs
 * a show flag with its caption. A missing show key deserializes to false, which hides that button
 * even if its text is present.
 */
using Newtonsoft.Json;

namespace SelraRa.Models.Consents
{
    public class ConsentBanner
    {
        [JsonProperty("bannerTitle")]
        public string BannerTitle { get; set; }
        
        /// <summary>
        /// The JSON key is bannerNoticeText. The property name differs, so renaming either side
        /// breaks the mapping.
        /// </summary>
        [JsonProperty("bannerNoticeText")]
        public string BannerText { get; set; }

        [JsonProperty("showManageMySettingsButton")]
        public bool ShowManageMySettingsButton { get; set; }
        
        [JsonProperty("manageMySettingsText")]
        public string ManageMySettingsText { get; set; }

        [JsonProperty("showRejectAllButton")]
        public bool ShowRejectAllButton { get; set; }
        
        [JsonProperty("rejectAllText")]
        public string RejectAllText { get; set; }

        [JsonProperty("showAcceptAllButton")]
        public bool ShowAcceptAllButton { get; set; }
        
        [JsonProperty("acceptAllText")]
        public string AcceptAllText { get; set; }
    }
}
