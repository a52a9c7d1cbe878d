/*
 * Builds the request body for the user check, sent to /user/check. The top level holds the user
 * id, language and device code, and a nested "tags" object holds device and app details.
 */
using SimpleJSON;

namespace Combats{
	public class CheckUserBuilder : JSONBuilder{
		private static string RELATIVE_URL = "/user/check";
		private static string USER_ID = "uid";
		private static string LANGUAGE = "lang";
		private static string DEVICE_CODE = "dtyp";

		/// <summary>
		/// These one- and two-letter keys are field names inside the tags object. The constants map
		/// them to readable names.
		/// </summary>
		private static string TAGS = "tags";
		private static string COUNTRY_CODE = "c";
		private static string LANGUAGE_CODE = "l";
		private static string DEVICE_TYPE = "d";
		private static string DEVICE_MODEL = "m";
		private static string DEVICE_MANUFACTURER = "mf";
		private static string DEVICE_OS_VERSION = "r";
		private static string APP_VERSION = "v";
		private static string CONNECTION_TYPE = "cc";
		private static string NOTIFICATION_LANGUAGE = "lnf";
		
		private string userId;
		private string language;
		private string deviceCode;

		private string countryCode;
		private string languageCode;
		private string deviceType;
		private string deviceModel;
		private string deviceManufacturer;
		private string deviceOSVersion;
		private string appVersion;
		private string connectionType;
		private string notificationLanguage;
		
		/// <summary>
		/// Stores every argument unchanged. The argument order must match the call in
		/// BackEnd.CheckUser, because the compiler cannot tell twelve strings apart.
		/// </summary>
		public CheckUserBuilder(string userId, string language, string deviceCode, string countryCode,
								string languageCode, string deviceType, string deviceModel, string deviceManufacturer, 
		                        string deviceOSVersion, string appVersion, string connectionType, string notificationLanguage) 
		{
			this.userId = userId;
			this.language = language;
			this.deviceCode = deviceCode;

			this.countryCode = countryCode;
			this.languageCode = languageCode;
			this.deviceType = deviceType;
			this.deviceModel = deviceModel;
			this.deviceManufacturer = deviceManufacturer;
			this.deviceOSVersion = deviceOSVersion;
			this.appVersion = appVersion;
			this.connectionType = connectionType;
			this.notificationLanguage = notificationLanguage;
		}
		
		public override string RelativeURL { get { return RELATIVE_URL; } }
		
		public override JSONNode Build()
		{
			JSONNode node = new JSONClass();

			node[USER_ID] = userId;
			node[LANGUAGE] = language;
			node[DEVICE_CODE] = deviceCode;
			

			// The tag values go into a separate object, so the server receives them as one nested
			// "tags" field beside uid, lang and dtyp.
			JSONNode tagsNode = new JSONClass();
			tagsNode[COUNTRY_CODE] = countryCode;
			tagsNode[LANGUAGE_CODE] = languageCode;
			tagsNode[DEVICE_TYPE] = deviceType;
			tagsNode[DEVICE_MODEL] = deviceModel;
			tagsNode[DEVICE_MANUFACTURER] = deviceManufacturer;
			tagsNode[DEVICE_OS_VERSION] = deviceOSVersion;
			tagsNode[APP_VERSION] = appVersion;
			tagsNode[CONNECTION_TYPE] = connectionType;
			tagsNode[NOTIFICATION_LANGUAGE] = notificationLanguage;

			node[TAGS] = tagsNode;
			return node;
		}
	}
}
