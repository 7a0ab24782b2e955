// Stand-in for the Google Play Games plugin types that the Java-wrapper interfaces in src/Com name
// (Status, PendingResult<R>, GoogleApiClient) and the plugin namespaces they import (BasicApi is
// only named by a using directive). Nothing calls them here. Stats_LoadPlayerStatsResultObject must
// implement src's Result, so it is in src/Com.
namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes
    {
        Success,
        Error
    }
}

namespace GooglePlayGames.OurUtils
{
    public class Status
    {
    }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class GoogleApiClient
    {
    }

    // (Result and ResultCallback<R> are the project's own, in src/Com, which this library cannot
    // see.)
    public class PendingResult<R>
    {
    }
}
