// Stand-in for the game server: the asset bundles it serves for download (GET bundles/<name>),
// the files of the game's Assets/Bundles/Build/Remote.
using System;
using System.IO;

namespace Zaltanix.GameServer
{
    public static class BundleFiles
    {
        public static readonly string Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets", "Bundles", "Build", "Remote");

        /// <summary>
        /// The bundle's bytes; null for a path that names no bundle.
        /// </summary>
        public static byte[] Read(string path)
        {
            if (!path.StartsWith("bundles/"))
            {
                return null;
            }
            string name = path.Substring("bundles/".Length);
            string file = Path.Combine(Folder, name);
            return name.Length > 0 && name == Path.GetFileName(name) && File.Exists(file) ? File.ReadAllBytes(file) : null;
        }
    }
}
