/*
 * Passes its calls to Newtonsoft.Json with default settings. PopulateDictionary merges entries by
 * key and updates objects it already holds in place, using a serialize-then-populate round trip.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace zaltanix.json
{
    public class JsonSystem : IJsonSystem
    {
        public string SerializeObject(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public T DeserializeObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public void PopulateObject(string json, object target)
        {
            JsonConvert.PopulateObject(json, target);
        }

        public void PopulateDictionary<TKey, TValue>(Dictionary<TKey, TValue> target, Dictionary<TKey, TValue> source)
        {
            // A null source has nothing to copy, and a dictionary copied onto itself has nothing
            // to add.
            if (source == null || ReferenceEquals(source, target))
            {
                return;
            }
            foreach (KeyValuePair<TKey, TValue> entry in source)
            {
                // An object already held takes the new values in place, so what refers to it sees them.
                TValue held;
                // When either side is null, the entry is assigned directly, so a null in source
                // replaces the held value.
                if (target.TryGetValue(entry.Key, out held) && held != null && entry.Value != null)
                {
                    // Replace makes lists and dictionaries inside the held object take the entry's
                    // contents instead of being appended to.
                    JsonConvert.PopulateObject(JsonConvert.SerializeObject(entry.Value), held, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
                    continue;
                }
                target[entry.Key] = entry.Value;
            }
        }
    }
}
