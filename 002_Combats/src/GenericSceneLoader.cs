/*
 * Reads a scene name that was pushed into DataPusher and loads that scene additively, showing its
 * progress on a slider and a percentage text. It then waits until at least minTimeToWait seconds
 * have passed since Start, fades the canvas group out over about one second and unloads the scene
 * that was active at Start. If no name was pushed, it only logs an error and the loading screen
 * stays up.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GenericSceneLoader : MonoBehaviour
{
	public CanvasGroup CanvasGroup;
	public Slider mProgressBar;
	public Text mProgressAmount;
	public float minTimeToWait = 5f; //Time to wait before load mass levels are completely loaded and rendered, adjust it with in the editor
	AsyncOperation mLoadOperation;
	string mSceneName;
	Scene mThisScene;
	float timeStarted;
	void Start ()
	{
		timeStarted = Time.time;
		// Captured before loading begins, so the final unload removes this loader's own scene and
		// not the newly loaded one.
		mThisScene = SceneManager.GetActiveScene();
		Init();
	}

	private void Init()
	{
		mSceneName = Singleton<DataPusher>.Instance.GetData(DataPusher.SCENE_NAME) as string;
		if (!string.IsNullOrEmpty(mSceneName))
		{
			StartCoroutine(LoadLevelAsync(mSceneName));
		}
		else
		{
			Debug.LogError("You must push a scene name on DataPusher in order to load a new scene!", gameObject);
		}
	}

	private IEnumerator LoadLevelAsync(string sceneName)
	{
		mLoadOperation = SceneManager.LoadSceneAsync(mSceneName, LoadSceneMode.Additive);
		while (!mLoadOperation.isDone)
		{
			// Progress runs from 0 to 1, so 0.45 shows as 45.
			int progress = Mathf.FloorToInt(mLoadOperation.progress * 100);
			mProgressBar.value = mLoadOperation.progress;
			mProgressAmount.text = progress.ToString();
			yield return null;
		}
		if(Time.time - timeStarted < minTimeToWait)
		{
			// For example, if loading took 2 s and minTimeToWait is 5, this waits the remaining 3
			// s.
			yield return new WaitForSeconds(minTimeToWait - (Time.time - timeStarted)); //Wait if some time is remaining
		}
		StartCoroutine(FadeOutLoadingScene());
	}

	private IEnumerator FadeOutLoadingScene()
	{
		float fadeTime = 1f;
		while (fadeTime > 0f)
		{
			fadeTime -= Time.deltaTime;
			CanvasGroup.alpha = fadeTime;
			yield return null;
		}
		CanvasGroup.interactable = false;
		CanvasGroup.blocksRaycasts = false;
		SceneManager.UnloadScene(mThisScene.name);
	}
}
