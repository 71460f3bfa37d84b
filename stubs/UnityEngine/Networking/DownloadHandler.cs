// Stand-in for the Unity engine (UnityEngine.Networking): DownloadHandler, what a UnityWebRequest
// does with the bytes it received, and DownloadHandlerBuffer, which keeps them.
using System.Text;

namespace UnityEngine.Networking
{
    public abstract class DownloadHandler
    {
        private byte[] m_Data;

        public virtual byte[] data
        {
            get { return m_Data; }
        }

        /// <summary>The bytes read as UTF-8.</summary>
        public virtual string text
        {
            get { return m_Data == null ? null : Encoding.UTF8.GetString(m_Data); }
        }

        /// <summary>Takes the received bytes; an error message if they can't be used, else null.</summary>
        internal virtual string Receive(byte[] received)
        {
            m_Data = received;
            return null;
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
