// Stand-in for VoxelBusters Native Plugins: the device's image picker. It hands back the image
// that the host or a test put in PickedImage, else the pick is cancelled.
using System;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	public class MediaLibrary
	{
		/// <summary>
		/// The image the user "picks"; null cancels every pick.
		/// </summary>
		public static Texture2D PickedImage { get; set; }

		public void PickImage(eImageSource source, float scaleFactor, Action<ePickImageFinishReason, Texture2D> onCompletion)
		{
			if (PickedImage != null)
			{
				onCompletion(ePickImageFinishReason.SELECTED, PickedImage);
			}
			else
			{
				onCompletion(ePickImageFinishReason.CANCELLED, null);
			}
		}
	}
}
