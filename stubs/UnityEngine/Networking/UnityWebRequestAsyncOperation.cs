// Stand-in for the Unity engine (UnityEngine.Networking): the operation a sent UnityWebRequest
// yields; it completes when the request's response is in.
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }
}
