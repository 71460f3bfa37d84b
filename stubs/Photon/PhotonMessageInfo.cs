// Stand-in for Photon PUN: when (network time) an RPC or a serialized view was sent.
public struct PhotonMessageInfo
{
    private readonly double m_Timestamp;

    public PhotonMessageInfo(double timestamp)
    {
        m_Timestamp = timestamp;
    }

    public double timestamp
    {
        get { return m_Timestamp; }
    }
}
