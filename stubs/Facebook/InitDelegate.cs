// Stand-in for the Facebook SDK (Facebook.Unity): called once the SDK is initialised.
namespace Facebook.Unity
{
	public delegate void InitDelegate();
}
