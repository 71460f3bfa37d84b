// Stand-in for Photon's ExitGames.Client.Photon.Hashtable: the key/value table Photon sends (room
// properties, event content). Reading a missing key gives null instead of throwing.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public Hashtable()
        {
        }

        public new object this[object key]
        {
            get { return TryGetValue(key, out object value) ? value : null; }
            set { base[key] = value; }
        }
    }
}
