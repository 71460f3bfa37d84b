/*
 * String constants for six statistic names, shared so every caller uses the same spelling for each
 * key.
 */
namespace zaltanix.killshow
{
    public class KillShowStats
    {
        public const string VICTORIES = "Victories";
        public const string MAX_TROPHIES = "MaxTrophies";
        public const string CHAMPIONS = "Champions";
        public const string ARSENAL = "Arsenal";
        public const string MATCHES_PLAYED = "MatchesPlayed";
        public const string DONATIONS = "Donations";
    }
}
