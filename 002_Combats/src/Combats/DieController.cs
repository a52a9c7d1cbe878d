/*
 * Drives a 2D sprite die. SetValue picks the face sprite, AddZOrder layers it above others,
 * AnimateSpawn plays the entry animation, and Remove shrinks it and then recycles it.
 */
using UnityEngine;

namespace Combats
{
    public class DieController : MonoBehaviour
    {

        public static int SUCCESS_MIN_VALUE = 5;
        public static string DIE_VALUE_OBJECT_NAME = "DieValue";

        public Sprite[] valueSprites;
        public Sprite attackSprite;
        public Sprite defenseSprite;
        public int value;
        private SpriteRenderer valueSpriteRenderer;
        private SpriteRenderer baseSpriteRenderer;

        void OnEnable ()
        {
            // Renderers and sorting orders are reset on every enable, so AddZOrder offsets from an
            // earlier use do not carry over. The value renderer always sits one above the base.
            valueSpriteRenderer = transform.FindOrCreate( DIE_VALUE_OBJECT_NAME ).gameObject.GetSafeComponent<SpriteRenderer>();
            baseSpriteRenderer = gameObject.GetSafeComponent<SpriteRenderer>();

            baseSpriteRenderer.sortingOrder = 0;
            valueSpriteRenderer.sortingOrder = 1;

            transform.localScale = new Vector3( 0.5f, 0.5f, 1.0f );
        }
        
        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="value">Value.</param>
        public void SetValue ( int value, DieType type )
        {
            this.value = value;
            // Values at or above SUCCESS_MIN_VALUE show the attack or defense sprite, and any
            // other type leaves the sprite unchanged. Lower values index valueSprites from 1, so
            // value 3 uses valueSprites[2]. A value below the threshold but past the array length
            // keeps the previous sprite.
            if ( value >= SUCCESS_MIN_VALUE ) {
                if ( type == DieType.Attack ) {
                    valueSpriteRenderer.sprite = attackSprite;
                }
                else if ( type == DieType.Defense ) {
                    valueSpriteRenderer.sprite = defenseSprite;
                }
            }
            else if ( value <= valueSprites.Length ) {
                valueSpriteRenderer.sprite = valueSprites[value - 1];
            }
        }

        /// <summary>
        /// Adds the Z order.
        /// </summary>
        public void AddZOrder ( int amount )
        {
            baseSpriteRenderer.sortingOrder += amount;
            valueSpriteRenderer.sortingOrder += amount;
        }

        /// <summary>
        /// Remove the specified time and delay
        /// </summary>
        public void Remove ( float time = 0.0f, float delay = 0 )
        {
            // When the shrink to 20% ends, iTween calls OnRemoveAnimationComplete by name, which
            // recycles the object.
            iTween.ScaleTo( gameObject, iTween.Hash(
                "scale", transform.localScale * .2f,
                "time", time,
                "delay", delay,
                "easetype", EaseType.easeInBack.ToString(),
                "oncomplete", "OnRemoveAnimationComplete"
            ) );
        }

        /// <summary>
        /// Animations during spawn. Apply to die cache
        /// </summary>
        public void AnimateSpawn ( float duration, float delay )
        {
            // The die rotates in from zero rotation and grows from 20% of its current scale with
            // an overshooting ease.
            gameObject.RotateFrom( Vector3.zero, duration, delay );
            gameObject.ScaleFrom( transform.localScale * .2f, duration, delay, EaseType.easeOutBack );
        }

        private void OnRemoveAnimationComplete ()
        {
            gameObject.Recycle();
        }
    }
}
