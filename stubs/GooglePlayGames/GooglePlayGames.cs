// Stands in for the Google Play Games plugin: the Java wrapper types that Com/Google/... names,
// declared only (no caller uses them).
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    public class PendingResult<R>
    {
    }

    public class GoogleApiClient
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
