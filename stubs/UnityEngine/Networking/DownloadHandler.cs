// Stand-in for the Unity engine (UnityEngine.Networking): DownloadHandler, what a UnityWebRequest
// does with the bytes it received.
namespace UnityEngine.Networking
{
    public abstract class DownloadHandler
    {
        /// <summary>Takes the received bytes; an error message if they can't be used, else null.</summary>
        internal abstract string Receive(byte[] received);
    }
}
