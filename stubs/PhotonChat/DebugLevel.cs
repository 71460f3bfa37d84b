// Stand-in for Photon's ExitGames.Client.Photon.DebugLevel: how serious a message handed to a
// listener's DebugReturn is.
namespace ExitGames.Client.Photon
{
    public enum DebugLevel : byte
    {
        OFF,
        ERROR,
        WARNING,
        INFO,
        ALL
    }
}
