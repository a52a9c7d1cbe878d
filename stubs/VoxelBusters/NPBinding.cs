// Stand-in for VoxelBusters Native Plugins: the entry to the device's features.
namespace VoxelBusters.NativePlugins
{
	public static class NPBinding
	{
		private static UI mUI = new UI();
		private static MediaLibrary mMediaLibrary = new MediaLibrary();

		public static UI UI
		{
			get { return mUI; }
		}

		public static MediaLibrary MediaLibrary
		{
			get { return mMediaLibrary; }
		}
	}
}
