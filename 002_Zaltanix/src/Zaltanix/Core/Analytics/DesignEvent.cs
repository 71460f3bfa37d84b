using System.Collections.Generic;

namespace Zaltanix.Core.Analytics
{
    /// <summary>
    /// Something the player did, named by an id, with free parameters and tags.
    /// </summary>
    public class DesignEvent
    {
        public string Id { get; private set; }
        public Dictionary<string, string> CustomParams { get; private set; }
        public string[] Tags { get; private set; }

        /// <summary>
        /// The number the event measures (a count, a time), if any.
        /// </summary>
        public float? Value { get; private set; }

        public DesignEvent(string id) : this(id, null, null)
        {
        }

        public DesignEvent(string id, Dictionary<string, string> customParams, string[] tags)
        {
            Id = id;
            CustomParams = customParams;
            Tags = tags;
        }

        public DesignEvent(string id, Dictionary<string, string> customParams, string[] tags, float value) : this(id, customParams, tags)
        {
            Value = value;
        }

        public override string ToString()
        {
            return "design " + Id + (Value.HasValue ? " " + Value.Value : "") + " [" + string.Join(",", Tags ?? new string[0]) + "]";
        }
    }
}
