/*
 * Lets a fighter card be dragged between DraggableSoldierSlot objects, and keeps it on the slot
 * that matches its fighter's position and line-up state. BeginDrag lifts the card onto the canvas
 * and empties its slot, and Drag makes it follow the pointer. EndDrag then picks the nearest slot:
 * an occupied, unbanned slot other than the last one triggers a fighter swap through the cache,
 * and any other drop sends the card back. Placement follows the fighter's OnFighterLineUpChange
 * event, which Init subscribes to, and Update eases the card toward its last slot whenever it is
 * not being dragged. Because the drag target is static, only one card counts as dragging at a
 * time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[System.Serializable]
public class DraggableSoldierEvent : UnityEvent<DraggableSoldier> { }

public class DraggableSoldier : MonoBehaviour {
	public StadiumFighter			StadiumFighter;

	public DraggableSoldierEvent	OnBeginDrag		= new DraggableSoldierEvent();
	public DraggableSoldierEvent	OnEndDrag		= new DraggableSoldierEvent();
	public DraggableSoldierEvent	OnCancelDrag	= new DraggableSoldierEvent();
	public DraggableSoldierEvent	OnClick			= new DraggableSoldierEvent();

	public bool						Interactable	= true;

	/// <summary>
	/// Shared by all instances, so a card counts as dragging only while it is the one stored here;
	/// Click, Drag and Update all check this.
	/// </summary>
	private static DraggableSoldier dragTarget;
	private DraggableSoldierSlot	lastSlot;
	private Canvas					parentCanvas;

	private RectTransform			rectTransform;
	/// <summary>
	/// World-space gap between the pointer and the card's pivot at drag start, so the card keeps
	/// the point where it was grabbed instead of jumping onto the pointer.
	/// </summary>
	private Vector3					dragOffset = Vector3.zero;

	private DraggableSoldierSlot[] mSoldierSlots;
	private Fighter					mFighter;
	/// <summary>
	/// Slots this card may not swap into; a drop on one of them is handled like a drop on empty
	/// space.
	/// </summary>
	private HashSet<DraggableSoldierSlot> mBannedSlots;
	private Vector2					mSizeDelta;

	//Properties
	public DraggableSoldierSlot CurrentSlot {
		get {
			DraggableSoldierSlot result	= null;
			Transform parent			= transform.parent;

			if(parent != null) {
				result						= parent.GetComponent<DraggableSoldierSlot>();
			}

			return result;
		}
	}

	private bool isDragging {
		get {
			return dragTarget == this;
		}
	}

//Unity Methods
	private void Awake() {
		StadiumFighter			= GetComponent<StadiumFighter>();
		mSoldierSlots			= FindObjectsOfType<DraggableSoldierSlot>();
		rectTransform			= GetComponent<RectTransform>();
		mBannedSlots			= new HashSet<DraggableSoldierSlot>();
		mSizeDelta				= rectTransform.sizeDelta;
	}

	private void Start() {
		parentCanvas			= GetComponent<Image>().canvas;
		// The card must start parented under a slot, and that slot becomes the return target for
		// cancelled drags.
		lastSlot				= transform.parent.GetComponent<DraggableSoldierSlot>();
		rectTransform.sizeDelta = mSizeDelta;
	}

	private void Update() {
		if(!isDragging && lastSlot != null) {
			// Eases toward the slot's x and y but keeps the card's own z, so its depth does not
			// change while it settles.
			iTween.MoveUpdate(gameObject, new Vector3(lastSlot.transform.position.x, lastSlot.transform.position.y, transform.position.z), 0.5f);
		}
	}

	private void OnDestroy() {
		if(mFighter != null) {
			Unsubscribe(mFighter);
		}
	}

//Class's Methods
	public void Init(Fighter fighter) {
		// Detaching from the previous fighter stops that fighter's line-up changes from moving
		// this card.
		if(mFighter != null) {
			Unsubscribe(mFighter);
		}

		mFighter	= fighter;

		// Places the card right away, because the event only fires on later changes.
		OnFighterChange(mFighter);
		Subscribe(mFighter);
	}

	public void Click() {
		if(!isDragging && OnClick != null) {
			OnClick.Invoke(this);		
		}
	}

	public void BeginDrag() {
		if(Interactable) {
			// Moving the card under the canvas as its last sibling draws it above every slot while
			// it is dragged.
			transform.SetParent(parentCanvas.transform);
			transform.SetAsLastSibling();

			dragTarget = this;
			dragOffset = GetPointerPosition() - transform.position;

			// The slot is emptied now, so it reports isEmpty for the whole drag and its width
			// tween collapses it.
			lastSlot.Empty(this);

			if(OnBeginDrag != null) {
				OnBeginDrag.Invoke(this);
			}
		}
	}

	private Vector3 GetPointerPosition() {
		// Overlay canvases place elements in screen pixels, so the mouse position is used as it
		// is; the camera and world modes convert it through the main camera.
		switch (parentCanvas.renderMode) {
			case RenderMode.ScreenSpaceOverlay:
				return Input.mousePosition;

			case RenderMode.ScreenSpaceCamera:
				return Camera.main.ScreenToWorldPoint(Input.mousePosition);

			case RenderMode.WorldSpace:
				return Camera.main.ScreenToWorldPoint(Input.mousePosition);

			default:
				return Vector3.zero;
		}
	}

	public void Drag() {
		if(isDragging) {
			transform.position = GetPointerPosition() - dragOffset;
		}
	}

	public void EndDrag() {
		dragTarget = null;
		FindNewSlot();

		if(OnEndDrag != null) {
			OnEndDrag.Invoke(this);
		}
	}

	public void BanSlots(params DraggableSoldierSlot[] slots) {
		for(int i = 0; i < slots.Length; i++) {
			mBannedSlots.Add(slots[i]);
		}
	}
	
	public void UnBanSlots(params DraggableSoldierSlot[] slots) {
		for(int i = 0; i < slots.Length; i++) {
			mBannedSlots.Remove(slots[i]);
		}
	}
	
	public void UnBanAll() {
		mBannedSlots.Clear();
	}

	private void FindNewSlot() {
		float distance						= float.MaxValue;
		DraggableSoldierSlot closestSlot	= null;

		for(int i = 0; i < mSoldierSlots.Length; i++) {
			DraggableSoldierSlot slot	= mSoldierSlots[i];
			// Ties keep the earlier slot in the array, because only a strictly smaller distance
			// replaces the current best.
			float newDistance			= (transform.position - slot.transform.position).magnitude;

			if(newDistance < distance) {
				distance		= newDistance;
				closestSlot		= slot;
			}
		}

		if(closestSlot != null) {
			// A drop on an empty slot also cancels. In the swap branch the card is not re-parented
			// here; the shown path that places it afterwards is OnFighterChange.
			if(closestSlot != lastSlot && !closestSlot.isEmpty && !mBannedSlots.Contains(closestSlot)) {
				Fighter targetFighter	= closestSlot.currentSoldier.mFighter;
				Singleton<Cache>.Instance.FighterSwap(mFighter, targetFighter);	
			} else  {
				CancelDrag();
			}
		} else {
			CancelDrag();		
		}
	}

	private void CancelDrag() {
		MoveToSlot(lastSlot);

		if(OnCancelDrag != null) {
			OnCancelDrag.Invoke(this);
		}
	}

	private void MoveToSlot(DraggableSoldierSlot targetSlot) {
		transform.SetParent(targetSlot.transform);
		targetSlot.Fill(this);
		lastSlot = targetSlot;

		// Both sides use startWidth, which gives a square card sized to the slot.
		rectTransform.sizeDelta		= new Vector2(targetSlot.startWidth, targetSlot.startWidth);
	}

	//Events Managment
	private void OnFighterChange(Fighter fighter)
	{
		// Takes the first slot whose position and linedUp values equal the fighter's.
		DraggableSoldierSlot slot		= System.Array.Find(mSoldierSlots, x => (x.position == fighter.Position && x.linedUp == fighter.IsLinedUp));
		
		MoveToSlot(slot);
	}

	private void Subscribe(Fighter fighter)
	{
		fighter.OnFighterLineUpChange	+= OnFighterChange;
	}

	private void Unsubscribe(Fighter fighter)
	{
		fighter.OnFighterLineUpChange	-= OnFighterChange;
	}
}
