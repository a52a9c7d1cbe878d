// Stand-in for the Unity engine: a component that can be switched on and off.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (value == mEnabled)
				{
					return;
				}
				mEnabled = value;
				MonoBehaviour behaviour = this as MonoBehaviour;
				if (behaviour != null && mGameObject != null && mGameObject.activeInHierarchy)
				{
					if (value)
					{
						EngineLoop.Enable(behaviour);
					}
					else
					{
						EngineLoop.Disable(behaviour);
					}
				}
			}
		}
	}
}
