// Stand-in for Photon Chat: the connection state of a ChatClient.
namespace ExitGames.Client.Photon.Chat
{
    public enum ChatState
    {
        Uninitialized,
        ConnectingToFrontEnd,
        ConnectedToFrontEnd,
        Disconnecting,
        Disconnected
    }
}
