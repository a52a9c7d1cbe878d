// Stand-in for the Facebook SDK (Facebook.Unity): called with the result of a request.
namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
