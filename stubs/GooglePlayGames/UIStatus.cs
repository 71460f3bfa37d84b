// Stand-in for Google Play Games (GooglePlayGames.BasicApi): UIStatus, how one of the platform's
// own screens ended.
namespace GooglePlayGames.BasicApi
{
    public enum UIStatus
    {
        Valid = 1,
        NotAuthorized = -3
    }
}
