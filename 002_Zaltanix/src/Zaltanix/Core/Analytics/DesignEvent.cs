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

        public DesignEvent(string id, Dictionary<string, string> customParams, string[] tags)
        {
            Id = id;
            CustomParams = customParams;
            Tags = tags;
        }

        public override string ToString()
        {
            return "design " + Id + " [" + string.Join(",", Tags) + "]";
        }
    }
}
