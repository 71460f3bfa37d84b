// Stand-in for the Unity engine (UnityEngine): AssetBundle, a set of assets loaded from a file or a
// download. Here a bundle file is UTF-8 text naming one asset path a line (as Unity lists them,
// e.g. "assets/icons/goldicon.prefab"; blank lines and lines starting with '#' are skipped). An
// asset is what the host registered under its path (StandIn.Engine.RegisterResource), else a blank
// one made from its extension: a GameObject for .prefab, a Sprite for an image, a Material for
// .mat. As in Unity, a bundle of the same name can't be loaded twice at once, and a given CRC
// must match the file's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        private static readonly Dictionary<string, AssetBundle> s_Loaded = new Dictionary<string, AssetBundle>();
        private static uint[] s_CrcTable;

        private string[] m_AssetNames;
        private readonly Dictionary<string, Object> m_Made = new Dictionary<string, Object>();

        private AssetBundle()
        {
        }

        public static AssetBundle LoadFromFile(string path, uint crc)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            AssetBundle bundle = FromBytes(Path.GetFileName(path), File.ReadAllBytes(path), crc, out string error);
            if (error != null)
            {
                Debug.LogError(error);
            }
            return bundle;
        }

        /// <summary>The bundle in bytes, or null and the reason.</summary>
        internal static AssetBundle FromBytes(string name, byte[] bytes, uint crc, out string error)
        {
            error = null;
            if (crc != 0u && Crc32(bytes) != crc)
            {
                error = "CRC Mismatch. Provided " + crc + ", calculated " + Crc32(bytes) + " from data. Will not load AssetBundle '" + name + "'";
                return null;
            }
            lock (s_Loaded)
            {
                if (s_Loaded.TryGetValue(name, out AssetBundle loaded) && loaded)
                {
                    error = "The AssetBundle '" + name + "' can't be loaded because another AssetBundle with the same files is already loaded.";
                    return null;
                }
                var names = new List<string>();
                foreach (string line in Encoding.UTF8.GetString(bytes).Split('\n'))
                {
                    string assetPath = line.Trim();
                    if (assetPath.Length > 0 && !assetPath.StartsWith("#"))
                    {
                        names.Add(assetPath);
                    }
                }
                var bundle = new AssetBundle { name = name, m_AssetNames = names.ToArray() };
                s_Loaded[name] = bundle;
                return bundle;
            }
        }

        public string[] GetAllAssetNames()
        {
            return (string[])m_AssetNames.Clone();
        }

        /// <summary>The asset path named by its whole path or by its file name without extension (ignoring case).</summary>
        private string FindPath(string name)
        {
            foreach (string path in m_AssetNames)
            {
                if (string.Equals(path, name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileNameWithoutExtension(path), name, StringComparison.OrdinalIgnoreCase))
                {
                    return path;
                }
            }
            return null;
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(Object));
        }

        public Object LoadAsset(string name, Type type)
        {
            string path = FindPath(name);
            Object asset = path == null ? null : Load(path);
            if (asset is Sprite sprite && type == typeof(Texture2D))
            {
                return sprite.texture;
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T)LoadAsset(name, typeof(T));
        }

        private Object Load(string path)
        {
            Object registered = Engine.LoadResource(path);
            if (registered)
            {
                return registered;
            }
            if (m_Made.TryGetValue(path, out Object made) && made)
            {
                return made;
            }
            string assetName = Path.GetFileNameWithoutExtension(path);
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".prefab":
                    var go = new GameObject(assetName);
                    go.m_IsAsset = true;
                    made = go;
                    break;
                case ".png":
                case ".jpg":
                case ".jpeg":
                case ".psd":
                case ".tga":
                    var texture = new Texture2D(2, 2) { name = assetName };
                    made = Sprite.Create(texture, new Rect(0f, 0f, 2f, 2f), new Vector2(0.5f, 0.5f));
                    made.name = assetName;
                    break;
                case ".mat":
                    made = new Material(Shader.Find("Standard")) { name = assetName };
                    break;
                default:
                    return null;
            }
            m_Made[path] = made;
            return made;
        }

        /// <summary>Frees the bundle; with true, the blank assets it made are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object made in m_Made.Values)
                {
                    DestroyImmediate(made);
                }
                m_Made.Clear();
            }
            lock (s_Loaded)
            {
                if (s_Loaded.TryGetValue(name, out AssetBundle loaded) && ReferenceEquals(loaded, this))
                {
                    s_Loaded.Remove(name);
                }
            }
            MarkDestroyed();
        }

        /// <summary>CRC-32 (IEEE 802.3) of the bytes.</summary>
        private static uint Crc32(byte[] bytes)
        {
            if (s_CrcTable == null)
            {
                var table = new uint[256];
                for (uint i = 0; i < 256; i++)
                {
                    uint c = i;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[i] = c;
                }
                s_CrcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in bytes)
            {
                crc = s_CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return ~crc;
        }
    }
}
