using System;

namespace Zaltanix.Core.Game.Authentication
{
    /// <summary>
    /// The player's social network sign-in. Authenticate's callbacks get a message.
    /// </summary>
    public interface IAuthenticationSystem
    {
        string SocialNetworkName { get; }
        bool IsAuthenticated();
        /// <summary>
        /// Null while not signed in.
        /// </summary>
        string GetUserId();
        void Authenticate(Action<string> onSuccess, Action<string> onFail);
    }
}
