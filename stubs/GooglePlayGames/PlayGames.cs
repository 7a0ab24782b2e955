// Stand-in for the Google Play Games plugin types that the Java-wrapper interfaces in src/Com name
// (Status, PendingResult<R>, GoogleApiClient) and the plugin namespaces they import. Nothing calls
// them here. Stats_LoadPlayerStatsResultObject must implement src's Result, so it is in src/Com.
using GooglePlayGames.BasicApi;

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
        public CommonStatusCodes StatusCode { get; }

        public Status(CommonStatusCodes statusCode)
        {
            StatusCode = statusCode;
        }

        public bool isSuccess()
        {
            return StatusCode == CommonStatusCodes.Success;
        }
    }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class GoogleApiClient
    {
    }

    // A result that is already there. (Result and ResultCallback<R> are the project's own, in
    // src/Com, which this library cannot see.)
    public class PendingResult<R>
    {
        readonly R result;

        public PendingResult(R result)
        {
            this.result = result;
        }

        public R getResult()
        {
            return result;
        }
    }
}
