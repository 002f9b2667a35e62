// Stand-in for Google Play services' common API types: the types only, nothing calls a member.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
    public interface PendingResult<R> { }
    public class GoogleApiClient { }
}
