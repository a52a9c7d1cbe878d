// Stand-in for VoxelBusters Native Plugins: the device's remote notifications. The host or a test
// raises them with ReceiveRemoteNotification.
using System;

namespace VoxelBusters.NativePlugins
{
	public static class NotificationService
	{
		public static event Action<CrossPlatformNotification> DidReceiveRemoteNotificationEvent;
		public static event Action<CrossPlatformNotification> DidLaunchWithRemoteNotificationEvent;

		/// <summary>
		/// Delivers a remote notification, as arriving while the game runs or as the one that
		/// launched the game.
		/// </summary>
		public static void ReceiveRemoteNotification(CrossPlatformNotification notification, bool launchedGame)
		{
			Action<CrossPlatformNotification> handler = launchedGame ? DidLaunchWithRemoteNotificationEvent : DidReceiveRemoteNotificationEvent;

			if (handler != null)
			{
				handler(notification);
			}
		}
	}
}
