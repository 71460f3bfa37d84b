using System.Collections.Generic;

namespace zaltanix.corebase
{
    /// <summary>
    /// A player of the game, with the amount held of each resource.
    /// </summary>
    public class PlayerDynamicModel
    {
        public string id;
        public Dictionary<string, int> resources = new Dictionary<string, int>();
    }
}
