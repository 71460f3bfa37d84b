using Newtonsoft.Json;
using UnityEngine;

namespace zaltanix.corebase
{
    /// <summary>
    /// An asset bundle the game can download: its name, the folder it lies in, and the version
    /// (hash) and CRC the downloaded bundle must have.
    /// </summary>
    public class BundleModel
    {
        public string id;
        public string url;
        public string hash;
        public string crc;

        public BundleModel()
        {
        }

        public BundleModel(string name, string url, string hash, string crc)
        {
            id = name;
            this.url = url;
            this.hash = hash;
            this.crc = crc;
        }

        [JsonIgnore] public string name => id;
        [JsonIgnore] public string URL => url.TrimEnd('/') + "/" + id;
        [JsonIgnore] public Hash128 HASH => Hash128.Parse(hash);
        [JsonIgnore] public uint CRC => uint.Parse(crc);
    }
}
