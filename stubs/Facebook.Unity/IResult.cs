// Stand-in for the Facebook SDK's result type: the type only, nothing calls a member.
namespace Facebook.Unity
{
    public interface IResult { }
}
