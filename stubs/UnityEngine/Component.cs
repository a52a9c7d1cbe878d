// Stand-in for the Unity engine: the base of everything attached to a GameObject.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject mGameObject;

		public GameObject gameObject
		{
			get { return mGameObject; }
		}

		public Transform transform
		{
			get { return mGameObject.transform; }
		}

		public override string name
		{
			get { return mGameObject != null ? mGameObject.name : base.name; }
			set
			{
				if (mGameObject != null)
				{
					mGameObject.name = value;
				}
				else
				{
					base.name = value;
				}
			}
		}

		public T GetComponent<T>()
		{
			return mGameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return mGameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return mGameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return mGameObject.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return mGameObject.GetComponentsInChildren<T>(includeInactive);
		}

		internal override void DestroyNow()
		{
			EngineLoop.DestroyComponent(this);
		}
	}
}
