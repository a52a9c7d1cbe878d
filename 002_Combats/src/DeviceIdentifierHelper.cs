/*
 * The device's unique identifier, which is also the user's identifier on the server.
 */
using UnityEngine;

public static class DeviceIdentifierHelper
{
	/// <summary>
	/// The engine's identifier of this device. It is read from the engine on every call, so a
	/// refresh changes nothing.
	/// </summary>
	public static string GetDeviceUniqueIdentifier(bool refresh)
	{
		return SystemInfo.deviceUniqueIdentifier;
	}
}
