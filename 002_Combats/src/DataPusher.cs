/*
 * Hands values from one scene to the next: a scene pushes a value under a key and a scene loaded
 * later reads it. It is kept across scene loads.
 */
using System.Collections.Generic;

public class DataPusher : Singleton<DataPusher>
{
	/// <summary>
	/// The scene that GenericSceneLoader loads.
	/// </summary>
	public static readonly string SCENE_NAME = "SCENE_NAME";

	/// <summary>
	/// True when the next combat is the tutorial's.
	/// </summary>
	public static readonly string ACTIVATE_COMBATS_TUTORIAL = "ACTIVATE_COMBATS_TUTORIAL";

	private Dictionary<string, object> mData = new Dictionary<string, object>();

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void Push(string key, object value)
	{
		mData[key] = value;
	}

	/// <summary>
	/// The value last pushed under the key; null when none was.
	/// </summary>
	public object GetData(string key)
	{
		object value;
		mData.TryGetValue(key, out value);
		return value;
	}
}
