// Stand-in for Photon PUN: why a connection was lost (handed to OnConnectionFail).
public enum DisconnectCause
{
    DisconnectByClientTimeout
}
