// Stand-in for the Unity engine: the transform of a UI element. Here every GameObject's transform is
// one, so UI code finds it on any object; its anchored position is the local position.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		Vector2 mSizeDelta = new Vector2(100f, 100f);
		Vector2 mPivot = new Vector2(0.5f, 0.5f);

		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Vector2 sizeDelta
		{
			get { return mSizeDelta; }
			set { mSizeDelta = value; }
		}

		public Vector2 pivot
		{
			get { return mPivot; }
			set { mPivot = value; }
		}

		// The element's rectangle around its pivot.
		public Rect rect
		{
			get { return new Rect(-mPivot.x * mSizeDelta.x, -mPivot.y * mSizeDelta.y, mSizeDelta.x, mSizeDelta.y); }
		}

		// Bottom left, top left, top right, bottom right, in world space.
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			Rect r = rect;
			fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
			fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
			fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
			fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
		}
	}
}
