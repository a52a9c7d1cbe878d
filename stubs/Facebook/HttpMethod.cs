// Stand-in for the Facebook SDK (Facebook.Unity): the method of a Graph API request.
namespace Facebook.Unity
{
	public enum HttpMethod
	{
		GET
	}
}
