/*
 * Declares one method that requests player statistics through a GoogleApiClient and returns a
 * PendingResult wrapping the load result.
 */
using UnityEngine;
using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Games.Stats {
    public interface Stats {
        PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
    }
}
