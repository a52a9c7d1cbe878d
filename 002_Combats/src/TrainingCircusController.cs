/*
 * Tracks the fighters training in one circus lot and shows a balloon with the used and total
 * training slots. Init must run first: it stores the lot and its village, works out the balloon
 * position once, and listens to the cache's training-finished event. AddTraining records a
 * fighter, spawns the balloon on first use and refreshes its text. OnTrainingFinished drops the
 * fighter, then either removes the balloon when none remain or refreshes the text. Capacity is the
 * building level plus one, and zero while the building is under construction.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrainingCircusController : MonoBehaviour
{
    // We use it to format the string that shows up showing the number of fighters/slots available.
    public static readonly string OCCUPATION_TEXT = "{0} / {1}";
    // We set the x axis component of the balloon in relation to the rectangle that holds the building.
    public static readonly float BALLOON_POSITION_RELATIVE_TO_RECTANGLE = 0.8f;

    private BalloonController mBalloon;
    private BuildingController mBuildingLot;
    private Village mVillage;
    private Vector2 mBalloonPosition;
    private List<Fighter> mFighterList;

    public List<Fighter> FightersTrainingHere
    {
        // Returns a copy, so callers cannot add or remove fighters behind the controller's back.
        get { return new List<Fighter>(mFighterList); }
    }

    public void Init(BuildingController buildingLot)
    {
        mFighterList = new List<Fighter>();
        mBuildingLot = buildingLot;
        mVillage = mBuildingLot.Village;
        mBalloonPosition = CalculateBalloonPosition(mBuildingLot, mVillage);
        Subscribe(buildingLot);
    }

    public int GetAvailableSlots()
    {
        int remainingFighters = 0;

        // While the building is being built the circus offers no slots at all, whatever its level.
        if (!mBuildingLot.Building.IsBeingBuilt)
        {
            // Level 0 gives one slot; level 2 with one fighter training gives 3 - 1 = 2 free
            // slots.
            remainingFighters = (mBuildingLot.Building.Level + 1) - mFighterList.Count;
        }

        return remainingFighters;
    }

    public void AddTraining(Fighter fighter)
    {
        mFighterList.Add(fighter);
        // The balloon is spawned lazily, only when the first fighter arrives.
        if (mBalloon == null)
        {
            ShowTrainingBalloon();
        }
        UpdateTrainingBalloon();
    }

    public void Remove()
    {
        Destroy(this);
    }

    private void OnDestroy()
    {
        Unsubscribe(mBuildingLot);
    }

    private void ShowTrainingBalloon()
    {
        mBalloon = mVillage.TrainingBalloonPrefab.Spawn(mBalloonPosition);
        mVillage.AddGUIElement(mBalloon.transform as RectTransform);
    }

    private void UpdateTrainingBalloon()
    {
        if (mBalloon != null)
        {
            mBalloon.Occupation.text = string.Format(OCCUPATION_TEXT, mFighterList.Count, mBuildingLot.Building.Level + 1);
        }
    }

    private void RemoveBalloon()
    {
        if (mBalloon != null)
        {
            mBalloon.Remove();
            mBalloon = null;
        }
    }

    private void OnTrainingFinished(Process<Fighter> process)
    {
        // Every circus hears the same cache event, so a process for a fighter trained elsewhere
        // fails Remove and only refreshes this balloon's text.
        if (mFighterList.Remove(process.mObj) && mFighterList.Count == 0 && mBalloon != null)
        {
            RemoveBalloon();
        }
        else
        {
            UpdateTrainingBalloon();
        }
    }

    private void Subscribe(BuildingController buildingLot)
    {
        Singleton<Cache>.Instance.OnTrainingFinished.AddListener(OnTrainingFinished);
    }

    private void Unsubscribe(BuildingController buildingLot)
    {
        Singleton<Cache>.Instance.OnTrainingFinished.RemoveListener(OnTrainingFinished);
    }

    private Vector2 CalculateBalloonPosition(BuildingController buildingLot, Village village)
    {
        Vector2 balloonPosition;
        // To get more nuanced iso position, we need to add / substract 0.5 to the points.
        Rect lotRect = buildingLot.lotRectangle;
        // Each corner is moved back half a tile before conversion; a lot from (2,2) to (5,5)
        // becomes (1.5,1.5) to (4.5,4.5).
        Vector3 minPoint = village.Grid.CartesianToIso(new Vector2(lotRect.min.x - 0.5f, lotRect.min.y - 0.5f));
        Vector3 maxPoint = village.Grid.CartesianToIso(new Vector2(lotRect.max.x - 0.5f, lotRect.max.y - 0.5f));
        Vector3 rectSize = maxPoint - minPoint;
        // The balloon sits 80% of the way from the min corner toward the max corner in iso space.
        balloonPosition = minPoint + rectSize * BALLOON_POSITION_RELATIVE_TO_RECTANGLE;

        return balloonPosition;
    }
}
