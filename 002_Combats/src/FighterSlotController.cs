/*
 * Holds one lineup slot: a position index, a lined-up flag and the DraggableFighter in it.
 * SetFighter reparents the fighter under the slot so it moves with the slot. ReassignPosition
 * moves the slot at once or tweens it over half a second, with iTween calling UpdatePosition on
 * each step.
 */
using UnityEngine;

public class FighterSlotController : MonoBehaviour
{
	static private readonly float DISPLACE_TIME = .5f;
	public int Position;
	public bool LinedUp;

	public DraggableFighter CurrentFighter
	{
		get { return mFighter; }
	}
    
    public bool IsEmpty
    {
        get { return mFighter == null; }
    }

	public DraggableFighter mFighter;

	public void SetFighter(DraggableFighter fighter)
	{
		mFighter = fighter;
		mFighter.transform.SetParent(transform);
	}

	public void Clear()
	{
		mFighter = null;
	}

	public void ReassignPosition(Vector3 newPosition, bool immediate = false)
	{
		if(immediate)
		{
			transform.position = newPosition;
		}else{
			iTween.ValueTo(gameObject,iTween.Hash(
				"from", transform.position,
				"to", newPosition,
				"time", DISPLACE_TIME,
				"easetype", iTween.EaseType.easeInOutExpo.ToString(),
				"onupdate", "UpdatePosition"
			));
		}
	}

	void UpdatePosition(Vector3 position)
	{
		transform.position = position;
	}
}
