/*
 * A physics die that reports when it drops below height zero and can be frozen, made non-rotating,
 * or shrunk away and recycled. OnEnable restores the scale, physics and drag that
 * PrepareToBeMoved, SetRotable and Remove change.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Combats
{
    [System.Serializable]
    public class DieController3DEvent : UnityEvent<DieController3d> {}

    public class DieController3d : MonoBehaviour
    {
        public string DieID;
        public CombatRole Role;
        public Sprite Sprite;

        /// <summary>
        /// DiceThrower listens here to move the die back to a throw point.
        /// </summary>
        [HideInInspector]
        public DieController3DEvent OnDieFellOff = new DieController3DEvent();

        private Rigidbody rb;
        private Collider mCollider;
        private float originalAngularDrag;
        private bool mNotified = false;

        /// <summary>
        /// Awake this instance.
        /// </summary>
        void Awake ()
        {
            rb = gameObject.GetSafeComponent<Rigidbody>();
            mCollider = gameObject.GetSafeComponent<Collider>();
            // Kept so that SetRotable(true) can restore the drag after it was set to infinity.
            originalAngularDrag = rb.angularDrag;
        }

        /// <summary>
        /// OnEnabled this instance.
        /// </summary>
        void OnEnable ()
        {
            // Remove shrinks the die before recycling, so the scale is set back to full size each
            // time it is enabled.
            transform.localScale = Vector3.one;
            rb.isKinematic = false;
            rb.maxAngularVelocity = 100;
            mCollider.enabled = true;
            SetRotable( true );
        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        void Update ()
        {
            // mNotified makes the event fire once per fall. It clears when the die is back at or
            // above zero, so a later fall fires again.
            if ( transform.position.y < 0.0f && !mNotified ) {
                mNotified = true;
                if ( OnDieFellOff != null ) {
                    OnDieFellOff.Invoke( this );
                }
            }
            else if ( transform.position.y >= 0.0f && mNotified ) {
                mNotified = false;
            }
        }
        
        /// <summary>
        /// Call this to prepare a die to be moved manually
        /// </summary>
        public void PrepareToBeMoved ()
        {
            // Kinematic and without a collider, the die ignores physics while its transform is set
            // directly.
            rb.isKinematic = true;
            mCollider.enabled = false;
        }

        /// <summary>
        /// Sets the rotable.
        /// </summary>
        public void SetRotable ( bool value )
        {
            if ( value ) {
                rb.angularDrag = originalAngularDrag;
            }
            else {
                rb.angularDrag = Mathf.Infinity;
            }
        }

        /// <summary>
        /// Remove the specified time and delay
        /// </summary>
        public void Remove ( float time = 0.0f, float delay = 0 )
        {
            // Physics is switched off first so the die stays in place while it shrinks. At the
            // end, iTween calls OnRemoveAnimationComplete by name.
            rb.isKinematic = true;
            mCollider.enabled = false;
            iTween.ScaleTo( gameObject, iTween.Hash(
                "scale", transform.localScale * .2f,
                "time", time,
                "delay", delay,
                "easetype", EaseType.easeInBack.ToString(),
                "oncomplete", "OnRemoveAnimationComplete"
            ) );
        }

        private void OnRemoveAnimationComplete ()
        {
            gameObject.Recycle();
        }
    }
}
