using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using zaltanix.corebase;
using Zenject;

namespace Zaltanix.Core.Game.AssetsProviders
{
    /// <summary>
    /// Loads assets by name from the game's downloaded bundles: the bundle that holds an asset is
    /// the one saved in PlayerPrefs under the asset's file name (in lower case, as the bundles list
    /// them), found among the game data's bundles and opened from its (local) URL once. An asset
    /// of no known bundle is null.
    /// </summary>
    public class BundleAssetProvider : IAssetProvider, IDisposable
    {
        [Inject] private IGameStaticModel _gameModel;

        private readonly Dictionary<string, AssetBundle> _bundles = new Dictionary<string, AssetBundle>();
        private readonly Dictionary<string, UnityEngine.Object> _loaded = new Dictionary<string, UnityEngine.Object>();

        public T ProvideResourceByName<T>(string name) where T : UnityEngine.Object
        {
            return ProvideResourceByName<T>(name, true);
        }

        public T ProvideResourceByName<T>(string name, bool keep, CleanType cleanType = CleanType.DONT_CLEAN) where T : UnityEngine.Object
        {
            UnityEngine.Object asset;
            if (_loaded.TryGetValue(name, out asset) && asset is T && asset != null)
            {
                return (T)asset;
            }
            AssetBundle bundle = Bundle(PlayerPrefs.GetString(name.ToLowerInvariant(), null));
            T loaded = bundle == null ? null : bundle.LoadAsset<T>(name);
            if (loaded != null && keep)
            {
                _loaded[name] = loaded;
            }
            return loaded;
        }

        private AssetBundle Bundle(string bundleName)
        {
            BundleModel model = string.IsNullOrEmpty(bundleName) ? null : _gameModel.GetBundleModel(bundleName);
            if (model == null)
            {
                return null;
            }
            AssetBundle bundle;
            if (_bundles.TryGetValue(bundleName, out bundle))
            {
                return bundle;
            }
            // "file:///" + a folder: a drive's path, or one from the root.
            string path = Uri.UnescapeDataString(model.URL.Substring(model.URL.IndexOf(':') + 1)).TrimStart('/');
            bundle = AssetBundle.LoadFromFile(Path.IsPathRooted(path) ? path : "/" + path, model.CRC);
            _bundles[bundleName] = bundle;
            return bundle;
        }

        public void UnloadResource(string name)
        {
            _loaded.Remove(name);
        }

        /// <summary>
        /// Closes the opened bundles; the assets already handed out stay.
        /// </summary>
        public void Dispose()
        {
            foreach (AssetBundle bundle in _bundles.Values)
            {
                if (bundle != null)
                {
                    bundle.Unload(false);
                }
            }
            _bundles.Clear();
            _loaded.Clear();
        }
    }
}
