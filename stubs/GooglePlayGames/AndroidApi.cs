// Stand-in for Google Play Games' Android bindings (Com.Google.Android.Gms...): the types that the
// first commit's fragment 002_Zaltanix/src/Com/Google/Android/Gms/Common/Api/Stats.cs names.
// Nothing calls them.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    public class GoogleApiClient
    {
    }

    public interface PendingResult<R>
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStats
    {
    }

    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
