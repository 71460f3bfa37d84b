/*
 * Adapts Google Play Games sign-in to the game's authentication interface. It reads all state from
 * the platform's shared instance and keeps none itself.
 */
using System;
using GooglePlayGames;

namespace Zaltanix.Core.Game.Authentication
{
    /// <summary>
    /// Sign-in with Google Play Games; a success gives the player's Google Play id.
    /// </summary>
    public class GooglePlayAuthenticationSystem : IAuthenticationSystem
    {
        public string SocialNetworkName
        {
            get { return "GooglePlay"; }
        }

        public bool IsAuthenticated()
        {
            return PlayGamesPlatform.Instance.IsAuthenticated();
        }

        public string GetUserId()
        {
            return PlayGamesPlatform.Instance.GetUserId();
        }

        public void Authenticate(Action<string> onSuccess, Action<string> onFail)
        {
            // After a successful sign-in, the id is read back from the platform and passed to
            // onSuccess. On failure, onFail gets the platform's message.
            PlayGamesPlatform.Instance.Authenticate((success, message) =>
            {
                if (success)
                {
                    onSuccess(GetUserId());
                }
                else
                {
                    onFail(message);
                }
            });
        }
    }
}
