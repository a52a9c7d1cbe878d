/*
 * Facts about the device and the app that the user check sends to the server (the same facts the
 * combat's user check sends).
 */
using UnityEngine;

/// <summary>
/// Only stores the nine strings it is given, with no checks; UserCheckBuilder reads each one into
/// the tags object of its request.
/// </summary>
public class UserTags
{
	/// <summary>
	/// GenerateUserTags always puts this text in ConnectionType; no check of the connection is
	/// made.
	/// </summary>
	private static readonly string UNKNOWN_CONNECTION = "UNKNOWN";

	private string mCountryCode;
	private string mLanguageCode;
	private string mDeviceType;
	private string mDeviceModel;
	private string mDeviceManufacturer;
	private string mDeviceOSVersion;
	private string mAppVersion;
	private string mConnectionType;
	private string mNotificationLanguage;

	public UserTags(string countryCode, string languageCode, string deviceType, string deviceModel, string deviceManufacturer,
	                string deviceOSVersion, string appVersion, string connectionType, string notificationLanguage)
	{
		mCountryCode = countryCode;
		mLanguageCode = languageCode;
		mDeviceType = deviceType;
		mDeviceModel = deviceModel;
		mDeviceManufacturer = deviceManufacturer;
		mDeviceOSVersion = deviceOSVersion;
		mAppVersion = appVersion;
		mConnectionType = connectionType;
		mNotificationLanguage = notificationLanguage;
	}

	public string CountryCode { get { return mCountryCode; } }
	public string LanguageCode { get { return mLanguageCode; } }
	public string DeviceType { get { return mDeviceType; } }
	public string DeviceModel { get { return mDeviceModel; } }
	public string DeviceManufacturer { get { return mDeviceManufacturer; } }
	public string DeviceOSVersion { get { return mDeviceOSVersion; } }
	public string AppVersion { get { return mAppVersion; } }
	public string ConnectionType { get { return mConnectionType; } }
	public string NotificationLanguage { get { return mNotificationLanguage; } }

	public static UserTags GenerateUserTags()
	{
		// CountryCode, LanguageCode and NotificationLanguage all take the name of
		// Application.systemLanguage, so they are equal, for example "English" for each.
		// DeviceManufacturer takes SystemInfo.graphicsDeviceVendor, DeviceType takes the name of
		// SystemInfo.deviceType, DeviceOSVersion takes the whole SystemInfo.operatingSystem text,
		// and AppVersion takes Application.version.
		return new UserTags(
			Application.systemLanguage.ToString(),
			Application.systemLanguage.ToString(),
			SystemInfo.deviceType.ToString(),
			SystemInfo.deviceModel,
			SystemInfo.graphicsDeviceVendor,
			SystemInfo.operatingSystem,
			Application.version,
			UNKNOWN_CONNECTION,
			Application.systemLanguage.ToString());
	}
}
