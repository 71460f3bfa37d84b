// Stand-in for Google Play Games (GooglePlayGames): the platform's sign-in. No Google account is
// signed in on this machine, so Authenticate fails, unless a test has signed one in through
// GooglePlayGames.StandIn.PlayGamesDevice.
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.StandIn;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private string _userId;

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        /// <summary>
        /// Signs in the device's account; the callback gets success and an error message.
        /// </summary>
        public void Authenticate(Action<bool, string> callback)
        {
            _userId = PlayGamesDevice.Account;
            callback(_userId != null, _userId == null ? "no Google account is signed in on this device" : string.Empty);
        }

        public bool IsAuthenticated()
        {
            return _userId != null && _userId == PlayGamesDevice.Account;
        }

        /// <summary>
        /// There is no achievements screen to show: the callback hears at once that it closed,
        /// or that no one is signed in.
        /// </summary>
        public void ShowAchievementsUI(Action<UIStatus> callback)
        {
            callback(IsAuthenticated() ? UIStatus.Valid : UIStatus.NotAuthorized);
        }

        /// <summary>
        /// Null while not signed in.
        /// </summary>
        public string GetUserId()
        {
            return IsAuthenticated() ? _userId : null;
        }
    }
}
