/*
 * Lets the player drag a fighter token between slots with the mouse. The token's slot is its
 * parent transform, and while not dragged, Update glides it toward the last slot. On release the
 * nearest slot in the shared FighterSlots array is chosen. A different slot asks the Cache to swap
 * the two fighters, and the same slot sends the token back. When the Fighter raises
 * OnFighterLineUpChange, the token moves to the slot that matches its position and line-up state.
 */
using UnityEngine;


[System.Serializable]
public class DraggableFighterEvent : UnityEngine.Events.UnityEvent<DraggableFighter> {}

/// <summary>
/// Implementation of a draggable Fighter
/// </summary>
public class DraggableFighter : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance and read in FindNewSlot and OnFighterChange, so it must be filled
    /// before a fighter is set or dropped.
    /// </summary>
    public static FighterSlotController[] FighterSlots;

    public DraggableFighterEvent OnBeginDrag = new DraggableFighterEvent();
    public DraggableFighterEvent OnEndDrag = new DraggableFighterEvent();
    public DraggableFighterEvent OnCancelDrag = new DraggableFighterEvent();

    public Fighter mFighter;
    public bool Interactable = true;

    private bool mIsDragging;
    private Vector3 mDragOffset = Vector3.zero;
    private FighterSlotController mLastSlot;

    public FighterSlotController CurrentSlot
    {
        get
        {
            FighterSlotController slot = null;
            var parent = transform.parent;
            if ( parent != null ) {
                slot = parent.GetComponent<FighterSlotController>();
            }
            return ( slot );
        }
    }

    void Awake ()
    {
        if ( transform.parent != null ) {
            mLastSlot = transform.parent.GetComponent<FighterSlotController>();
        }
    }

    void Update ()
    {
        if ( !mIsDragging && mLastSlot != null ) {
            // Only x and y follow the slot; the token's own z is kept.
            iTween.MoveUpdate( gameObject, new Vector3( mLastSlot.transform.position.x, mLastSlot.transform.position.y, transform.position.z), 0.5f );
        }
    }

    void OnDestroy ()
    {
        if ( mFighter != null ) {
            Unsubscribe( mFighter );
        }
    }

    public void SetFighter ( Fighter fighter )
    {
        // The old fighter is unsubscribed first, so its line-up changes no longer move this token.
        if ( mFighter != null ) {
            Unsubscribe( mFighter );
        }

        mFighter = fighter;
        OnFighterChange( mFighter );
        
        Subscribe( mFighter );
    }

    public void OnMouseDown ()
    {
        if ( Interactable ) {
            // The offset keeps the grabbed point under the cursor instead of snapping the token's
            // centre to it.
            mDragOffset = GetMousePosition() - transform.position;
            if ( mLastSlot != null ) {
                // The slot is emptied as soon as dragging starts; CancelDrag registers the token
                // with it again.
                mLastSlot.Clear();
            }
            mIsDragging = true;
            if ( OnBeginDrag != null ) {
                OnBeginDrag.Invoke( this );
            }
        }
    }

    public void OnMouseDrag ()
    {
        if ( mIsDragging ) {
            transform.position = GetMousePosition() - mDragOffset;
        }
    }

    private Vector3 GetMousePosition ()
    {
        var screenPos = Camera.main.ScreenToWorldPoint( Input.mousePosition );
        return ( screenPos );
    }

    public void OnMouseUp ()
    {
        // This checks enabled rather than Interactable, so a press ignored by OnMouseDown still
        // runs FindNewSlot on release.
        if ( enabled ) {
            mIsDragging = false;
            FindNewSlot();
            if ( OnEndDrag != null ) {
                OnEndDrag.Invoke( this );
            }
        }
    }

    public void FindNewSlot ()
    {
        float minDist = float.MaxValue;
        FighterSlotController nearestSlot = null;
        // The nearest slot by straight-line distance wins, and ties keep the earlier slot. With an
        // empty array, nearestSlot stays null and the drag is cancelled.
        for ( int i = 0; i < FighterSlots.Length; i++ ) {
            var slot = FighterSlots[i];
            var dist = ( this.transform.position - slot.transform.position ).magnitude;
            if ( dist < minDist ) {
                minDist = dist;
                nearestSlot = slot;
            }
        }

        if ( nearestSlot != null ) {
            if ( nearestSlot != mLastSlot ) {
                // The token is not reparented here; Update keeps gliding it toward mLastSlot until
                // OnFighterChange or MoveToSlot changes that slot.
                var fighter = nearestSlot.CurrentFighter.mFighter;
                Singleton<Cache>.Instance.FighterSwap( mFighter, fighter );
            }
            else {
                CancelDrag();
            }
        }
        else {
            CancelDrag();
        }
    }

    private void CancelDrag ()
    {
        MoveToSlot( mLastSlot );
        if ( OnCancelDrag != null ) {
            OnCancelDrag.Invoke( this );
        }
    }
    
    private void MoveToSlot ( FighterSlotController targetSlot )
    {
        this.transform.SetParent( targetSlot.transform );
        targetSlot.SetFighter( this );

        // Updating mLastSlot makes Update glide the token to this slot.
        mLastSlot = targetSlot;
    }

    private void OnFighterChange ( Fighter fighter )
    {
        // The slot is chosen by the fighter's Position and whether it is lined up. Array.Find
        // returns null when no slot matches.
        var slot = System.Array.Find( FighterSlots, x => x.Position == mFighter.Position && x.LinedUp == fighter.IsLinedUp );
        MoveToSlot( slot );
    }

    private void Subscribe ( Fighter fighter )
    {
        fighter.OnFighterLineUpChange += OnFighterChange;
    }

    private void Unsubscribe ( Fighter fighter )
    {
        fighter.OnFighterLineUpChange -= OnFighterChange;
    }
}
