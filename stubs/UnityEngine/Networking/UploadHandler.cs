// Stand-in for the Unity engine (UnityEngine.Networking): UploadHandler, the body a UnityWebRequest
// sends, and UploadHandlerRaw, a body of given bytes.
namespace UnityEngine.Networking
{
    public abstract class UploadHandler
    {
        public byte[] data { get; protected set; }

        public string contentType { get; set; } = "application/octet-stream";
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }
}
