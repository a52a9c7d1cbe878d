// Stand-in for the Unity engine: a handle on a loaded scene.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal SceneManager.SceneRecord mRecord;

		internal Scene(SceneManager.SceneRecord record)
		{
			mRecord = record;
		}

		public string name
		{
			get { return mRecord == null ? null : mRecord.Name; }
		}
	}
}
