using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.Core.Game.AssetsProviders
{
    /// <summary>
    /// Loads assets by name from the game's resources and keeps them until unloaded, unless the
    /// caller asks for them not to be kept (nothing else unloads them here, whatever the clean
    /// type). The art is not part of the scripts: a sprite that no resource holds is given as a
    /// blank placeholder of that name, so the screens can still be filled; any other missing
    /// asset is null.
    /// </summary>
    public class AssetProvider : IAssetProvider, IDisposable
    {
        private readonly Dictionary<string, UnityEngine.Object> _loaded = new Dictionary<string, UnityEngine.Object>();

        public T ProvideResourceByName<T>(string name) where T : UnityEngine.Object
        {
            return ProvideResourceByName<T>(name, true);
        }

        public T ProvideResourceByName<T>(string name, bool keep, CleanType cleanType = CleanType.DONT_CLEAN) where T : UnityEngine.Object
        {
            UnityEngine.Object asset;
            if (!_loaded.TryGetValue(name, out asset) || !(asset is T) || asset == null)
            {
                asset = Resources.Load<T>(name);
                if (asset == null && typeof(T) == typeof(Sprite))
                {
                    Debug.LogWarning("[AssetProvider] no art named " + name + ": blank placeholder");
                    asset = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
                    asset.name = name;
                }
                if (asset != null && keep)
                {
                    _loaded[name] = asset;
                }
            }
            return asset as T;
        }

        public void UnloadResource(string name)
        {
            _loaded.Remove(name);
        }

        public void Dispose()
        {
            _loaded.Clear();
        }
    }
}
