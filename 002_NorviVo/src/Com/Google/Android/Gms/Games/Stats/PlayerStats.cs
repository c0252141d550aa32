/*
 * Declares getters for per-player statistics: session counts and length, days since last play,
 * purchases, percentiles, churn and spend probabilities, and projected 28-day spend.
 */
using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats {
    public interface PlayerStats {
        float getAverageSessionLength();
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
