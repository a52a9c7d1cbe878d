/*
 * Raises OnConfigCacheReady once both the Cache and Configuration singletons are initialized,
 * starting whichever has neither finished nor begun. Each singleton's OnInitialized calls
 * TriggerIfReady, so the event fires on the later of the two completions.
 */
using UnityEngine;
using UnityEngine.Events;


	public class AfterConfigCache : MonoBehaviour
	{
		public UnityEvent OnConfigCacheReady = new UnityEvent();

		void Start()
		{
			Singleton<Cache>.Instance.OnInitialized.AddListener(TriggerIfReady);
			Singleton<Configuration>.Instance.OnInitialized.AddListener(TriggerIfReady);

			if (!Singleton<Cache>.Instance.IsInitialized && !Singleton<Cache>.Instance.IsInitializing)
			{
				Singleton<Cache>.Instance.Initialize(false);
			}

			if (!Singleton<Configuration>.Instance.IsInitialized && !Singleton<Configuration>.Instance.IsInitializing)
			{
				Singleton<Configuration>.Instance.Initialize(false);
			}

			// Handles the case where both were ready before Start, so no OnInitialized would
			// arrive.
			TriggerIfReady();
		}

		void TriggerIfReady()
		{
			if (Singleton<Cache>.Instance.IsInitialized && Singleton<Configuration>.Instance.IsInitialized)
			{
				OnConfigCacheReady.Invoke();
			}
		}
	}
