using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using Zaltanix.Kernel.Tasking;

namespace Zaltanix.Core.Game.Bundles
{
    /// <summary>
    /// The assets of one downloaded asset bundle.
    /// </summary>
    public class BundleRepository
    {
        private readonly RepositoryConfig _config;
        private AssetBundle _bundle;

        public BundleRepository(RepositoryConfig config)
        {
            _config = config;
        }

        /// <summary>
        /// Downloads the bundle when run; what is chained to it runs once the bundle is loaded. A
        /// failed download, or a bundle of another CRC, goes to the config's error action instead.
        /// </summary>
        public MicroTask InitializeRepositoryTask()
        {
            return MicroTaskFactory.CreateCoroutineMicroTask(_config.monoB, Download, _config.taskOnError);
        }

        public string[] GetAssetNames()
        {
            return _bundle.GetAllAssetNames();
        }

        /// <summary>
        /// The prefab of that name (its file name, in any case), or null.
        /// </summary>
        public GameObject GetResourceByName(string name)
        {
            return _bundle.LoadAsset<GameObject>(name);
        }

        /// <summary>
        /// Unloads the bundle and the objects loaded from it.
        /// </summary>
        public void FreeResources()
        {
            if (_bundle != null)
            {
                _bundle.Unload(true);
                _bundle = null;
            }
        }

        private IEnumerator Download(Action<object> onError)
        {
            UnityWebRequest request = UnityWebRequest.GetAssetBundle(_config.url, _config.hash, _config.crc);
            yield return request.SendWebRequest();
            _bundle = ((DownloadHandlerAssetBundle)request.downloadHandler).assetBundle;
            if (_bundle == null)
            {
                throw new InvalidOperationException("bundle " + _config.bundleName + " not loaded from " + _config.url + ": " + request.error);
            }
        }
    }
}
