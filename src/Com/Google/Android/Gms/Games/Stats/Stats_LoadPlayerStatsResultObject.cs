// Stand-in for the Play Games plugin's Stats_LoadPlayerStatsResultObject: a loaded player-stats
// result. It lives here, not in stubs/, because it implements this folder's Result interface.
using GooglePlayGames.OurUtils;

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject : Stats_LoadPlayerStatsResult
    {
        readonly Status status;
        readonly PlayerStats stats;

        public Stats_LoadPlayerStatsResultObject(Status status, PlayerStats stats)
        {
            this.status = status;
            this.stats = stats;
        }

        public Status getStatus()
        {
            return status;
        }

        public PlayerStats getPlayerStats()
        {
            return stats;
        }
    }
}
