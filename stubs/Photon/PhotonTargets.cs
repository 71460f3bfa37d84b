// Stand-in for Photon PUN: who an RPC is sent to. In the one local room only the targets that
// include the local player (all, or the master client, which the local player is) run it.
public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    AllBuffered,
    OthersBuffered,
    AllViaServer,
    AllBufferedViaServer
}
