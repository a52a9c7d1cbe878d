/*
 * Passes parameterless HUD notifications by key. Listeners register a UnityAction under a
 * HudEvents value, and TriggerEvent invokes every action stored under that value. The one scene
 * instance is found lazily on first use, and that first lookup also creates the shared dictionary.
 */
using System;
using System.Collections.Generic;
using static UIEvents;
using UnityEngine;
using UnityEngine.Events;

public class HudEventManager : MonoBehaviour
{
	/// <summary>
	/// Holds one UnityEvent per key, created on the first StartListening for that key. Keys are
	/// never removed.
	/// </summary>
	private Dictionary<HudEvents, UnityEvent> eventDictionary;

	private static HudEventManager eventManager;

	public static HudEventManager instance
	{
		get
		{
			// When no manager is active this logs an error and returns null. The static methods
			// dereference the result, so a manager must exist before they run.
			if (!eventManager)
			{
				eventManager = FindObjectOfType(typeof(HudEventManager)) as HudEventManager;
				if (!eventManager)
				{
					Debug.LogError("There needs to be one active EventManger script on a GameObject in your scene.");
				}
				else
				{
					eventManager.Init();
				}
			}
			return eventManager;
		}
	}

	private void Init()
	{
		if (eventDictionary == null)
		{
			eventDictionary = new Dictionary<HudEvents, UnityEvent>();
		}
	}

	public static void StartListening(HudEvents eventEnum, UnityAction listener)
	{
		UnityEvent value = null;
		if (instance.eventDictionary.TryGetValue(eventEnum, out value))
		{
			value.AddListener(listener);
			return;
		}
		value = new UnityEvent();
		value.AddListener(listener);
		instance.eventDictionary.Add(eventEnum, value);
	}

	public static void StopListening(HudEvents eventEnum, UnityAction listener)
	{
		// Uses the cached field rather than instance, so stopping never starts a scene search.
		if (eventManager != null)
		{
			UnityEvent value = null;
			if (instance.eventDictionary.TryGetValue(eventEnum, out value))
			{
				value.RemoveListener(listener);
			}
		}
	}

	public static void TriggerEvent(HudEvents eventEnum)
	{
		UnityEvent value = null;
		if (instance.eventDictionary.TryGetValue(eventEnum, out value))
		{
			value.Invoke();
		}
	}
}
