/*
 * One consent group as read by Newtonsoft. Its keys are PascalCase except sortOrder, and
 * OptanonGroupId maps to GroupId.
 */
using Newtonsoft.Json;

namespace SelraRa.Models.Consents
{
    public class ConsentPreferencesGroup
    {
        [JsonProperty("GroupName")]
        public string GroupName { get; set; }

        [JsonProperty("OptanonGroupId")]
        public string GroupId { get; set; }
        
        [JsonProperty("GroupDescription")]
        public string GroupDescription { get; set; }
        
        /// <summary>
        /// Kept as the raw string from the JSON and not converted to a bool or enum.
        /// </summary>
        [JsonProperty("Status")]
        public string Status { get; set; }
        
        /// <summary>
        /// Defaults to 0 when the key is missing, so such groups tie at the lowest value.
        /// </summary>
        [JsonProperty("sortOrder")]
        public int SortOrder { get; set; }
    }
}
