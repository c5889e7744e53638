/*
 * Preferences-screen text plus a list of consent groups, deserialized with Newtonsoft. Most JSON
 * keys differ from the property names, for example titleText to MainText and
 * savePreferencesButtonText to ConfirmMyChoicesButtonText.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SelraRa.Models.Consents
{
    public class ConsentPreferences
    {
        [JsonProperty("titleText")]
        public string MainText { get; set; }
        
        [JsonProperty("descriptionText")]
        public string MainInfotext { get; set; }
        
        [JsonProperty("purposeListTitleText")]
        public string GroupsSectionTitle { get; set; }
        
        /// <summary>
        /// Null if the key is absent and empty if the JSON array is empty. Callers need to handle
        /// both cases.
        /// </summary>
        [JsonProperty("groups")]
        public List<ConsentPreferencesGroup> Groups { get; set; }

        [JsonProperty("savePreferencesButtonText")]
        public string ConfirmMyChoicesButtonText { get; set; }
        
        [JsonProperty("acceptAllButtonText")]
        public string AllowAllButtonText { get; set; }
    }
}
