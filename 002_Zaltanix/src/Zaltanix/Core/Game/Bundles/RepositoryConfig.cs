using System;
using UnityEngine;

namespace Zaltanix.Core.Game.Bundles
{
    /// <summary>
    /// Where a bundle repository downloads its bundle from, the version and CRC the bundle must
    /// have, the behaviour that runs the download, and what to do when it fails.
    /// </summary>
    public class RepositoryConfig
    {
        public string bundleName;
        public MonoBehaviour monoB;
        public string url;
        public Hash128 hash;
        public uint crc;
        public Action<object> taskOnError;
    }
}
