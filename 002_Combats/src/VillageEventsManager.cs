/*
 * Relays village countdown completions through two static events, reached through a scene instance
 * that is found on first use. The instance getter searches the scene only while none is cached; if
 * none is found it logs an error and returns null. Each Trigger method raises its event only when
 * the event has subscribers.
 */
using UnityEngine;


/**
* This class is a Singleton used for centralizing all the events that
* happen in the Village. 
*/

public class VillageEventsManager : MonoBehaviour 
{
    private static VillageEventsManager eventManager;

    // ----------------------- Village events
    public delegate void BuildingBarCountDownFinished(ConstructionBarController cbc);
    public static event BuildingBarCountDownFinished OnBuildingBarCountDownFinished;

    public delegate void TrainingBarCountDownFinished(TrainingBarController cbc);
    public static event TrainingBarCountDownFinished OnTrainingBarCountDownFinished;

    public static VillageEventsManager instance
	{
		get
		{
			// Unity's overloaded bool check treats a destroyed component as missing, so the search
			// runs again after the cached manager is destroyed.
			if (!eventManager)
			{
				eventManager = FindObjectOfType (typeof (VillageEventsManager)) as VillageEventsManager;
 
				if (!eventManager)
				{
					Debug.LogError ("There needs to be one active EventManger script on a GameObject in your scene.");
				}
				else
				{
					eventManager.Init (); 
				}
			}
 
			return eventManager;
		}
	}

    private void Init()
	{
 
	}

    public  void TriggerBuildingBarCountDownFinished(ConstructionBarController cbc)
    {
        if (OnBuildingBarCountDownFinished != null)
        {
            OnBuildingBarCountDownFinished(cbc);
        }
    }

    public void TriggerTrainingBarCountDownFinished(TrainingBarController tbc)
	{
		if (OnTrainingBarCountDownFinished != null)
		{
			OnTrainingBarCountDownFinished(tbc);
		}
	}
}
