/*
 * Describes loading player stats: loadPlayerStats takes a client and a bool and returns a pending
 * result, and Stats_LoadPlayerStatsResult adds a PlayerStats getter to the Status-bearing Result.
 */
using Com.Google.Android.Gms.Common.Api;
using PlayerStats = Com.Google.Android.Gms.Games.Stats.PlayerStats;
using ResultCallback = Com.Google.Android.Gms.Common.Api.ResultCallback<Com.Google.Android.Gms.Games.Stats.Stats_LoadPlayerStatsResultObject>;

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface Stats
    {
        PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
    }

    public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result
    {
        PlayerStats getPlayerStats();
    }
}
