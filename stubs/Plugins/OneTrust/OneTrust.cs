// Stand-in for the OneTrust CMP SDK: answers as a consent SDK with no saved choice until the user makes one.
// Banner and preference-centre data come from the JSON beside this file (OneTrustData.json), embedded; choices are
// kept in the app's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SelraRa.StandIns;

namespace OneTrust
{
    public class OneTrustEventArgs : EventArgs
    {
        public OneTrustEventArgs(string eventName) { EventName = eventName; }
        public string EventName { get; }
    }

    public class SDKInitReturn
    {
        public bool hasException { get; set; }
        public string exceptionMessage { get; set; }
    }

    public class CMPSDK
    {
        public static CMPSDK sharedInstance { get; } = new CMPSDK();

        JObject data;
        Dictionary<string, int> pending = new Dictionary<string, int>();

        public event EventHandler<OneTrustEventArgs> OneTrustEventsSubscription;

        static string ChoicesFile => Path.Combine(PluginHost.AppDataDirectory, "onetrust-consents.json");

        JObject Data
        {
            get
            {
                if (data != null) return data;
                using (var stream = typeof(CMPSDK).Assembly.GetManifestResourceStream("OneTrustData.json"))
                using (var reader = new StreamReader(stream))
                    data = JObject.Parse(reader.ReadToEnd());
                return data;
            }
        }

        /// <summary>
        /// The webClient argument is never used and nothing is downloaded: success turns only on a
        /// non-empty domainIdentifier option, and OTConsentUpdated is raised at once, whereas the
        /// OneTrust SDK fetches its banner and preference-centre data from OneTrust's servers when
        /// it starts.
        /// </summary>
        public Task<SDKInitReturn> StartSDK(Dictionary<string, string> options, WebClient webClient)
        {
            var ok = options != null && options.TryGetValue("domainIdentifier", out var id) && !string.IsNullOrEmpty(id);
            Raise("OTConsentUpdated");
            return Task.FromResult(new SDKInitReturn { hasException = !ok, exceptionMessage = ok ? null : "missing domainIdentifier" });
        }

        public object dataForBanner => Data["banner"];
        public object dataForPreferenceCenter => Data["preferenceCenter"];

        public string dataSubjectID
        {
            get
            {
                var saved = Saved();
                return saved.Value<string>("dataSubjectId");
            }
        }

        IEnumerable<string> CategoryIds => ((JArray)Data["preferenceCenter"]?["groups"] ?? new JArray()).Select(g => g.Value<string>("OptanonGroupId"));

        public void bannerAccept() => SaveAll(1);
        public void preferenceCenterAcceptAll() => SaveAll(1);

        public void updateConsentValueForCategory(string categoryId, bool value, bool forceUpdate) => pending[categoryId] = value ? 1 : 0;

        public void saveChanges()
        {
            var saved = Saved();
            var consents = (JObject)saved["consents"] ?? new JObject();
            foreach (var pair in pending) consents[pair.Key] = pair.Value;
            pending.Clear();
            saved["consents"] = consents;
            Save(saved);
        }

        public object getAllSavedConsentValuesFromDisk() => Saved()["consents"] ?? new JObject();

        void SaveAll(int value)
        {
            var saved = Saved();
            saved["consents"] = new JObject(CategoryIds.Select(id => new JProperty(id, value)));
            Save(saved);
        }

        JObject Saved() => File.Exists(ChoicesFile) ? JObject.Parse(File.ReadAllText(ChoicesFile)) : new JObject();

        void Save(JObject saved)
        {
            if (saved["dataSubjectId"] == null) saved["dataSubjectId"] = Guid.NewGuid().ToString();
            Directory.CreateDirectory(PluginHost.AppDataDirectory);
            File.WriteAllText(ChoicesFile, saved.ToString());
            Raise("OTConsentUpdated");
        }

        void Raise(string name) => OneTrustEventsSubscription?.Invoke(this, new OneTrustEventArgs(name));
    }
}
