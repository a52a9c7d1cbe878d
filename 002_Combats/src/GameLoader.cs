#pragma warning disable 0618
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using AndroidPermissionGranter;

public class GameLoader : MonoBehaviour
{
#region REFERENCES
	public string LoadingSceneName = "LoadingScene";
	public string VillageSceneName = "Village";
	public string MigrationSceneName = "MigrationScene";
	[Header("Permission Asking Texts")]
	public UnityEngine.SystemLanguage[] permissionLanguages;
	public LoadingPopupTexts[] permissionLocalization;
	[Header("Error texts")]
	public SystemLanguage[] languages;
	public LoadingPopupTexts[] localization;
	[Header("References")]
	public FacebookLogger facebookLogger;
	public LoadingPopup Popup;
	public UnityEngine.EventSystems.EventSystem EventSystem;
	public CanvasGroup CanvasGroup;
	AsyncOperation mLoadOperation;
	public Slider mProgressBar;
	public Text mProgresAmount;
	public float[] mProgress;
	public float minTimeToWait = 5f; //Time to wait before load masks levels are completely loaded and rendered, adjust it with in the editor
	readonly static string FORCE_MIGRATION_VERSION = "999.999.999";

	readonly static string ASKED_FOR_READ_PHONE_STATE_PERMISSION = "askedForReadPhoneState";
	readonly static string TRY_AGAIN_LATER_TITLE = "Algo raro pasa [LOC]";
	readonly static string TRY_AGAIN_LATER_BODY = "¡Vaya! Parece que no podemos contactar con el servidor. Por favor, inténtalo de nuevo más tarde. [LOC]";
	readonly static string TRY_AGAIN_BUTTON = "Volver a intentar [LOC]";
	readonly static string VERSION_OUTDATED_TITLE = "Versión desactualizada [LOC]";
	readonly static string VERSION_OUTDATED_BODY = "Debes actualizar el juego a la última versión para poder jugar [LOC].";
	readonly static string VERSION_OUTDATED_BUTTON = "¡Llévame! [LOC]";
	//Managers variables
	readonly static int MAX_TRIES = 3;
	readonly static int ITEMS_TO_LOAD = 3;
	readonly static int CACHE_INDEX = 0;
	readonly static int CONFIG_INDEX = 1;
	readonly static int SCENE_INDEX = 2;
	private int mCacheLoadTries = 0;
	private int mConfigurationLoadTries = 0;
	private bool mReloadOnFocusGain = false;
	float timeStarted;
#endregion

#region LIFE CYCLE
	//Check PhoneStatePermission to get Android ID properly
	void Start ()
	{
		AndroidJNIHelper.debug = false;
		timeStarted = Time.time;
		CheckPhoneStatePermission();
	}

	//On destroy
	void OnDestroy()
	{
		Unsubscribe();
	}

	void OnApplicationFocus(bool focus)
	{
		if (focus && mReloadOnFocusGain)
		{
			CheckPhoneStatePermission();
		}
	}
#endregion

#region INITIALIZATION
	void CheckPhoneStatePermission()
	{
#if UNITY_ANDROID
		if (Application.platform == RuntimePlatform.Android &&
			!PermissionGranter.CheckPermission(Permission.READ_PHONE_STATE) &&
			!PlayerPrefs.HasKey(ASKED_FOR_READ_PHONE_STATE_PERMISSION))
		{
			PlayerPrefs.SetInt(ASKED_FOR_READ_PHONE_STATE_PERMISSION, 1);
			LoadingPopupTexts texts = GetLocalization(permissionLanguages, permissionLocalization);
			Popup.Show(texts.Title, texts.Message, texts.Button, () =>
			{
				PermissionGranter.GrantPermission(Permission.READ_PHONE_STATE, (string permission, bool isGranted) => //This happens when the user presses the button
				{
					Popup.HidePanel();
					CheckGameStatus();
				});

			});
		}
		else
#endif
		{
			CheckGameStatus();
		}
	}
#endregion

#region BUSINESS LOGIC
	private void CheckGameStatus(int tries = 0)
	{
		if (tries <= MAX_TRIES)
		{
			Singleton<Backend>.Instance.GameStatusGet(Cache.GetUserID(), (response, status) =>
			{
				if (response.Status == ResponseStatus.OK)
				{

					string minimumVersion = status.MinimumVersion;
					string gameVersion = Application.version;

					if (!status.Enabled)
					{
						Popup.Show(status.EnabledTitle, status.EnabledMessage, status.EnabledButton, () => {
							Popup.HidePanel();
							CheckGameStatus();
						});
					}
					else if (status.Banned)
					{
						Popup.Show(status.BannedTitle, status.BannedMessage, null, null);
					}
					else if(minimumVersion == FORCE_MIGRATION_VERSION)
					{
						SceneManager.LoadScene(MigrationSceneName);
					}
					else if (!IsVersionValid(gameVersion, minimumVersion))
					{
						Popup.Show(status.VersionTitle, status.VersionMessage, status.VersionButton, () =>
						{
							mReloadOnFocusGain = true;
							Application.OpenURL(status.AndroidUrl);
						});
					}
					else
					{
						LoadGame();
					}
				}
				else
				{
					Debug.LogError(response.Text, gameObject);
					tries++;
					CheckGameStatus(tries);
				}
			});
		}
		else
		{
			AskToReload();
		}
	}

	private void LoadGame()
	{
		mProgress = new float[ITEMS_TO_LOAD];
		mProgressBar.maxValue = ITEMS_TO_LOAD;
		mCacheLoadTries = 0;
		mConfigurationLoadTries = 0;
		Singleton<Cache>.Instance.Initialize(true); //Init cache Manager
		Singleton<Configuration>.Instance.Initialize(true);//Init configuration Manager
		if (mLoadOperation != null)
		{
			//A retry: the listeners are in place and the village scene is already loading
			mProgress[SCENE_INDEX] = mLoadOperation.progress;
			return;
		}
		Subscribe();
		StartCoroutine(LoadLevelAsync(VillageSceneName));
	}

	private void AskToReload()
	{
		int languageIndex = Array.IndexOf(languages, Application.systemLanguage);
		if (languageIndex < 0)
		{
			languageIndex = 0;
		}
		LoadingPopupTexts texts = localization[languageIndex];
		Popup.Show(texts.Title, texts.Message, texts.Button, () =>
		{
			Popup.HidePanel();
			CheckGameStatus();
		});
	}


	private LoadingPopupTexts GetLocalization(SystemLanguage[] languages, LoadingPopupTexts[] localizationTexts)
	{
		int languageIndex = Array.IndexOf(languages, Application.systemLanguage);
		if (languageIndex < 0)
		{
			languageIndex = 0;
		}
		return localizationTexts[languageIndex];
	}
#endregion

#region MANAGERS
	private void OnCacheProgressIncrease(float progress)
	{
		mProgress[CACHE_INDEX] = progress;
		UpdateProgressBar();

	}

	private void OnConfigurationProgressIncrease(float progress)
	{
		mProgress[CONFIG_INDEX] = progress;
		UpdateProgressBar();
	}

	private void OnCacheLoaded()
	{
		mProgress[CACHE_INDEX] = 1;
		UpdateProgressBar();
		CheckManagersTermination();
	}

	private void OnConfigurationLoaded()
	{
		mProgress[CONFIG_INDEX] = 1;
		UpdateProgressBar();
		CheckManagersTermination();
	}

	private void OnCacheErrorDuringInitialization(BackendResponse response)
	{
		Debug.LogError(response.Text, gameObject);
		mCacheLoadTries++;
		if (mCacheLoadTries <= MAX_TRIES)
		{
			Singleton<Cache>.Instance.Initialize(true);
		}
		else
		{
			AskToReload();
		}
	}

	private void OnConfigErrorDuringInitialization()
	{
		Debug.LogError("Error during ConfigurationLoading");
		mConfigurationLoadTries++;
		if (mConfigurationLoadTries <= MAX_TRIES)
		{
			Singleton<Configuration>.Instance.Initialize(true);
		}
		else
		{
			AskToReload();
		}
	}

	private void CheckManagersTermination()
	{
		if (mProgress[CACHE_INDEX] + mProgress[CONFIG_INDEX] >= ITEMS_TO_LOAD - 1)
		{
			if (EventSystem != null)
			{
				DestroyImmediate(EventSystem.gameObject);
			}
			mLoadOperation.allowSceneActivation = true;
		}
	}
#endregion

#region LOAD_LEVEL
	private IEnumerator LoadLevelAsync(string sceneName)
	{

		mLoadOperation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
		mLoadOperation.allowSceneActivation = false;
		while (mLoadOperation.progress < 0.9f)
		{
			mProgress[SCENE_INDEX] = mLoadOperation.progress;
			UpdateProgressBar();
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitUntil(() => { return mLoadOperation.allowSceneActivation; });

		while (!mLoadOperation.isDone)
		{
			mProgress[SCENE_INDEX] = mLoadOperation.progress;
			UpdateProgressBar();
			yield return new WaitForEndOfFrame();
		}

		mProgress[SCENE_INDEX] = mLoadOperation.progress;
		UpdateProgressBar();
		Village village = GameObject.FindObjectOfType<Village>();
		while (Time.time - timeStarted < minTimeToWait || !village.IsInitialized)
		{
			yield return new WaitForSeconds(Mathf.Max(minTimeToWait - (Time.time - timeStarted), 0.1f));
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
		SceneManager.UnloadScene(LoadingSceneName);
	}
#endregion

	private bool IsVersionValid(string gameVersion, string minimumVersion)
	{
		bool correctVersion = true;
		string[] gameVersionNumbers = gameVersion.Split('.');
		string[] minimumVersionNumbers = minimumVersion.Split('.');
		if (gameVersionNumbers.Length != minimumVersionNumbers.Length)
		{
			correctVersion = false;
		}
		else
		{
			int gameNumber, minimumNumber;
			int i = 0;
			for(bool checkFinished = false; !checkFinished && correctVersion && i < gameVersionNumbers.Length; i++)
			{
				if(int.TryParse(gameVersionNumbers[i], out gameNumber) && int.TryParse(minimumVersionNumbers[i], out minimumNumber))
				{
					if(gameNumber > minimumNumber)
					{
						checkFinished = true;
					}
					else if(minimumNumber > gameNumber)
					{
						correctVersion = false;
					}
				}
				else
				{
					correctVersion = false;
				}
			}

		}
		return correctVersion;
	}

#region TOOLS
	private void UpdateProgressBar()
	{
		float totalProgress = GetProgress();
		mProgressBar.value = totalProgress;
		mProgresAmount.text = Mathf.FloorToInt(totalProgress / ITEMS_TO_LOAD * 100).ToString();
	}

	private float GetProgress()
	{
		float progress = 0;
		for(int i = 0; i < mProgress.Length; i++)
		{
			progress += mProgress[i];
		}
		return progress;
	}

	private void Subscribe()
	{
		Singleton<Cache>.Instance.OnInitialized.AddListener(OnCacheLoaded);
		Singleton<Configuration>.Instance.OnInitialized.AddListener(OnConfigurationLoaded);
		Singleton<Cache>.Instance.OnProgressChange += OnCacheProgressIncrease;
		Singleton<Configuration>.Instance.OnProgressChange += OnConfigurationProgressIncrease;
		Singleton<Cache>.Instance.OnErrorDuringInitialization.AddListener(OnCacheErrorDuringInitialization);
		Singleton<Configuration>.Instance.OnErrorDuringInitialization.AddListener(OnConfigErrorDuringInitialization);
	}

	private void Unsubscribe()
	{
		Singleton<Cache>.Instance.OnInitialized.RemoveListener(OnCacheLoaded);
		Singleton<Configuration>.Instance.OnInitialized.RemoveListener(OnConfigurationLoaded);
		Singleton<Cache>.Instance.OnProgressChange -= OnCacheProgressIncrease;
		Singleton<Configuration>.Instance.OnProgressChange -= OnConfigurationProgressIncrease;
		Singleton<Cache>.Instance.OnErrorDuringInitialization.RemoveListener(OnCacheErrorDuringInitialization);
		Singleton<Configuration>.Instance.OnErrorDuringInitialization.RemoveListener(OnConfigErrorDuringInitialization);
	}
#endregion
}
