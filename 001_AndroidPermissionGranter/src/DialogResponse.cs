/*
 * The button that closed an alert dialog, with the values of Android's DialogInterface.BUTTON_*,
 * which the native side sends back as a number.
 */
namespace AndroidPermissionGranter
{
	public enum DialogResponse
	{
		Positive = -1,
		Negative = -2,
		Neutral = -3
	}
}
