/*
 * Read-only contract for one player's stats: each member is a parameterless getter, with counts
 * returned as ints and lengths, percentiles and probabilities as floats.
 */
using Com.Google.Android.Gms.Common.Api;
using GooglePlayGames.BasicApi;

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStats
    {
        float getAverageSessionLength(); // return float
        float getChurnProbability();
        int getDaysSinceLastPlayed();
        int getNumberOfPurchases();
        int getNumberOfSessions();
        float getSessionPercentile();
        float getSpendPercentile();
        float getSpendProbability();
        float getHighSpenderProbability();
        float getTotalSpendNext28Days();
    }
}
