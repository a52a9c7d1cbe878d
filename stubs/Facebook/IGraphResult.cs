// Stand-in for the Facebook SDK (Facebook.Unity): the result of a Graph API request.
namespace Facebook.Unity
{
	public interface IGraphResult : IResult
	{
	}
}
