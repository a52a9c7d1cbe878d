/*
 * Marks one drop position in the line-up, identified by position and linedUp, and records which
 * card fills it; its layout width animates to zero while empty and back to the start width when
 * filled.
 */
using UnityEngine;
using UnityEngine.UI;

public class DraggableSoldierSlot : MonoBehaviour {
	public int position;
	public bool linedUp;
	public bool isEmpty { get { return currentSoldier == null; } }

	private LayoutElement				layoutElement;
	[HideInInspector]
	public float						startWidth;

	[HideInInspector]
	public DraggableSoldier				currentSoldier;

	//Unity Methods
	private void Start() {
		layoutElement		= GetComponent<LayoutElement>();
		// The authored minimum width is the filled width, which cards are also resized to.
		startWidth			= layoutElement.minWidth;
		currentSoldier		= GetComponentInChildren<DraggableSoldier>();
	}

	private void Update() {
		layoutElement.minWidth				= iTween.FloatUpdate(layoutElement.minWidth, isEmpty? 0 : startWidth, 10);
	}

	//Class's Methods
	public void Fill(DraggableSoldier soldier) {
		currentSoldier	= soldier;
	}

	/// <summary>
	/// Clears the occupant no matter which card is passed.
	/// </summary>
	public void Empty(DraggableSoldier soldier) {
		currentSoldier	= null;
	}

	public void ReassignPosition(Vector2 newAnchoredPosition) {
		// iTween calls UpdatePosition by name on each frame of the 0.5 s ease.
		iTween.ValueTo(gameObject, iTween.Hash("from", ((RectTransform)transform).anchoredPosition, "to", newAnchoredPosition, "time", 0.5f, "easetype", "easeInOutExpo", "onupdate", "UpdatePosition"));
	}

	private void UpdatePosition(Vector2 newPosition) {
		((RectTransform)transform).anchoredPosition = newPosition;
	}
}
