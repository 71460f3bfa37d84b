// Stand-in for Photon Chat: the values a ChatClient connects with; UserId is the name others
// reach it by.
namespace ExitGames.Client.Photon.Chat
{
    public class AuthenticationValues
    {
        public string UserId { get; set; }
    }
}
