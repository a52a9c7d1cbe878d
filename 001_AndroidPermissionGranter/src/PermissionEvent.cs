/*
 * Raised with a permission id and whether it was granted, once a native answer arrives.
 */
using UnityEngine.Events;

namespace AndroidPermissionGranter
{
	public class PermissionEvent : UnityEvent<string, bool>
	{
	}
}
