using System.Collections.Generic;

namespace zaltanix.json
{
    /// <summary>
    /// The game's JSON reader and writer.
    /// </summary>
    public interface IJsonSystem
    {
        string SerializeObject(object value);
        T DeserializeObject<T>(string json);
        /// <summary>
        /// Fills an existing object from the JSON; members absent from the JSON keep their values.
        /// </summary>
        void PopulateObject(string json, object target);
        /// <summary>
        /// Copies every entry of source into target, keeping the others; an object already held
        /// under an entry's key takes the entry's values in place.
        /// </summary>
        void PopulateDictionary<TKey, TValue>(Dictionary<TKey, TValue> target, Dictionary<TKey, TValue> source);
    }
}
