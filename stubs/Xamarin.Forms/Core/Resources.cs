// Stand-in for Xamarin.Forms: resource dictionaries, written from SelraRa's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
    public class ResourceDictionary : IDictionary<string, object>
    {
        readonly Dictionary<string, object> inner = new Dictionary<string, object>();
        readonly List<ResourceDictionary> merged = new List<ResourceDictionary>();

        public ICollection<ResourceDictionary> MergedDictionaries => merged;
        /// <summary>
        /// Setting Source only stores the Uri; nothing is loaded from it, unlike Xamarin.Forms.
        /// </summary>
        public Uri Source { get; set; }

        /// <summary>
        /// A repeated key overwrites the old value here, whereas Xamarin.Forms throws
        /// ArgumentException.
        /// </summary>
        public void Add(string key, object value) => inner[key] = value;
        public void Add(ResourceDictionary mergedResourceDictionary) => merged.Add(mergedResourceDictionary);
        public void Add(Style style) => inner[style.TargetType.FullName] = style;

        public bool TryGetValue(string key, out object value)
        {
            if (inner.TryGetValue(key, out value)) return true;
            for (int i = merged.Count - 1; i >= 0; i--)
                if (merged[i].TryGetValue(key, out value)) return true;
            value = null;
            return false;
        }

        public object this[string index]
        {
            get => TryGetValue(index, out var v) ? v : throw new KeyNotFoundException($"The resource '{index}' is not present in the dictionary.");
            set => inner[index] = value;
        }

        public bool ContainsKey(string key) => TryGetValue(key, out _);
        public bool Remove(string key) => inner.Remove(key);
        public ICollection<string> Keys => inner.Keys;
        public ICollection<object> Values => inner.Values;
        public int Count => inner.Count;
        public bool IsReadOnly => false;
        public void Add(KeyValuePair<string, object> item) => inner[item.Key] = item.Value;
        public void Clear() { inner.Clear(); merged.Clear(); }
        public bool Contains(KeyValuePair<string, object> item) => inner.Contains(item);
        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) => ((ICollection<KeyValuePair<string, object>>)inner).CopyTo(array, arrayIndex);
        public bool Remove(KeyValuePair<string, object> item) => inner.Remove(item.Key);
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => inner.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => inner.GetEnumerator();
    }
}
