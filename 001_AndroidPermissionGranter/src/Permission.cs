/*
 * The permission ids that the game asks for, as Android names them.
 */
namespace AndroidPermissionGranter
{
	public static class Permission
	{
		public const string CAMERA = "android.permission.CAMERA";
		public const string READ_EXTERNAL_STORAGE = "android.permission.READ_EXTERNAL_STORAGE";
		public const string READ_PHONE_STATE = "android.permission.READ_PHONE_STATE";
	}
}
