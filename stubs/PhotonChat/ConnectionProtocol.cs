// Stand-in for Photon's ExitGames.Client.Photon.ConnectionProtocol: the transport a client asks
// for. In-process there is no transport, so it changes nothing.
namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol : byte
    {
        Udp,
        Tcp
    }
}
