/*
 * The village's singletons: the scene's instance, or, when the scene has none, one created on a
 * new object that is kept across scene loads.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T instance;

	#region Properties
	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (T)FindObjectOfType(typeof(T));
				if (instance == null)
				{
					GameObject singleton = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(singleton);
					instance = singleton.AddComponent<T>();
				}
			}
			return instance;
		}
	}
	#endregion
}
