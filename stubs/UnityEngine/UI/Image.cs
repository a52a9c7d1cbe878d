// Stand-in for the Unity engine: a UI image that keeps its sprite and fill.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		private Sprite mOverrideSprite;
		private float mFillAmount = 1f;

		public Sprite sprite { get; set; }

		// Reads back the sprite when no override is set.
		public Sprite overrideSprite
		{
			get { return mOverrideSprite != null ? mOverrideSprite : sprite; }
			set { mOverrideSprite = value; }
		}

		public float fillAmount
		{
			get { return mFillAmount; }
			set { mFillAmount = Mathf.Clamp01(value); }
		}
	}
}
