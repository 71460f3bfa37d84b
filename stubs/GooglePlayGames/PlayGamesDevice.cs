// Stand-in for Google Play Games (GooglePlayGames): not the plugin's API. The Google account
// signed in on the device: none, unless a test sets one.
namespace GooglePlayGames.StandIn
{
    public static class PlayGamesDevice
    {
        /// <summary>
        /// The account's player id; null when no account is signed in.
        /// </summary>
        public static string Account { get; set; }
    }
}
