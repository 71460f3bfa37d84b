// Stand-in for Photon PUN: the hidden script that handles the service's answers each frame.
internal class PhotonHandler : UnityEngine.MonoBehaviour
{
    private void Update()
    {
        PhotonNetwork.Dispatch();
    }
}
