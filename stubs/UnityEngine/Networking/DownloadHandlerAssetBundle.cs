// Stand-in for the Unity engine (UnityEngine.Networking): DownloadHandlerAssetBundle, which makes
// the received bytes an AssetBundle (see AssetBundle for the format), checking their CRC when one
// is given.
namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        private readonly string m_Name;
        private readonly uint m_Crc;

        public DownloadHandlerAssetBundle(string url, uint crc)
        {
            string path = url.Split('?')[0];
            m_Name = path.Substring(path.LastIndexOf('/') + 1);
            m_Crc = crc;
        }

        public AssetBundle assetBundle { get; private set; }

        internal override string Receive(byte[] received)
        {
            assetBundle = AssetBundle.FromBytes(m_Name, received, m_Crc, out string error);
            return error;
        }
    }
}
