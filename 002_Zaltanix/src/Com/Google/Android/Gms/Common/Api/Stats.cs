
/*
 * Declares a result type that exposes a Status, a callback that receives such results, and a stats
 * interface whose loadPlayerStats returns a pending result.
 */
namespace Com.Google.Android.Gms.Common.Api
{
    public interface Result
    {
        Status getStatus();
    }

    /// <summary>
    /// Because R must implement Result, onResult can call getStatus on its argument.
    /// </summary>
    public interface ResultCallback<R> where R : Com.Google.Android.Gms.Common.Api.Result
    {
        void onResult(R arg_Result_1);
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface Stats
    {
        Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
    }

    public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result
    {
        PlayerStats getPlayerStats();
    }
}
