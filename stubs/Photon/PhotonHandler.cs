// Stand-in for Photon PUN: the hidden script that handles the service's answers each frame; the
// client's state goes with it.
internal class PhotonHandler : UnityEngine.MonoBehaviour
{
    private void Update()
    {
        PhotonNetwork.Dispatch();
    }

    private void OnDestroy()
    {
        PhotonNetwork.Reset();
    }
}
