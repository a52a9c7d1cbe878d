/*
 * How long a toast stays on screen, with the values of Android's Toast.LENGTH_SHORT and LENGTH_LONG.
 */
namespace AndroidPermissionGranter
{
	public enum ToastLength
	{
		Short = 0,
		Long = 1
	}
}
