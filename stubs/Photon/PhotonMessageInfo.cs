// Stand-in for Photon PUN: who sent an RPC or a serialized view, when (network time) and for which
// view.
public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly PhotonView photonView;
    private readonly double m_Timestamp;

    public PhotonMessageInfo(PhotonPlayer player, double timestamp, PhotonView view)
    {
        sender = player;
        m_Timestamp = timestamp;
        photonView = view;
    }

    public double timestamp
    {
        get { return m_Timestamp; }
    }
}
