// Stand-in for the Unity engine: place, turn and size of an object, and the hierarchy of objects.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Holds local position, rotation and scale and a list of children. World values are composed
	/// up the parent chain on every read. SetParent updates both children lists, keeps world
	/// placement when asked, and tells the frame loop when the object becomes active or inactive.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal readonly List<Transform> mChildren = new List<Transform>();
		Vector3 mLocalPosition = Vector3.zero;
		Quaternion mLocalRotation = Quaternion.identity;
		Vector3 mLocalScale = Vector3.one;

		#region Hierarchy

		public Transform parent
		{
			get { return mParent; }
			set { SetParent(value); }
		}

		public Transform root
		{
			get { return mParent == null ? this : mParent.root; }
		}

		public int childCount
		{
			get { return mChildren.Count; }
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == mParent)
			{
				return;
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if (mParent != null)
			{
				// A new root stays in the scene of its former root.
				gameObject.mScene = mParent.root.gameObject.mScene;
				mParent.mChildren.Remove(this);
			}
			if (p != null)
			{
				p.mChildren.Add(this);
			}
			mParent = p;
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = p == null ? Vector3.one : p.lossyScale;
				mLocalScale = Divide(worldScale, parentScale);
			}
			bool isActive = gameObject.activeInHierarchy;
			if (isActive && !wasActive)
			{
				EngineLoop.Activate(gameObject);
			}
			else if (wasActive && !isActive)
			{
				EngineLoop.Deactivate(gameObject);
			}
		}

		public Transform GetChild(int index)
		{
			return mChildren[index];
		}

		public int GetSiblingIndex()
		{
			// A root answers 0 here, unlike Unity, where it gets its index among the scene's root
			// objects.
			return mParent == null ? 0 : mParent.mChildren.IndexOf(this);
		}

		public void SetAsFirstSibling()
		{
			// On a root nothing moves here, unlike Unity, which reorders the scene's root objects.
			if (mParent != null)
			{
				mParent.mChildren.Remove(this);
				mParent.mChildren.Insert(0, this);
			}
		}

		public void SetAsLastSibling()
		{
			if (mParent != null)
			{
				mParent.mChildren.Remove(this);
				mParent.mChildren.Add(this);
			}
		}

		// A child by name, or by a path of names parted by '/'.
		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.mChildren)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public IEnumerator GetEnumerator()
		{
			return mChildren.ToArray().GetEnumerator();
		}

		#endregion

		#region Place

		public Vector3 localPosition
		{
			get { return mLocalPosition; }
			set { mLocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return mLocalRotation; }
			set { mLocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return mLocalScale; }
			set { mLocalScale = value; }
		}

		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
			set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return mParent == null ? mLocalScale : Multiply(mParent.lossyScale, mLocalScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = mLocalPosition + mLocalRotation * Multiply(mLocalScale, point);
			return mParent == null ? p : mParent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = mParent == null ? point : mParent.InverseTransformPoint(point);
			return Divide(Quaternion.Inverse(mLocalRotation) * (p - mLocalPosition), mLocalScale);
		}

		// Moves along the object's own axes.
		public void Translate(Vector3 translation)
		{
			position = position + rotation * translation;
		}

		static Vector3 Multiply(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}

		#endregion
	}
}
