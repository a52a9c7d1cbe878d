/*
 * Pooled sprite token that shrinks away and returns itself to the pool. Awake caches the prefab
 * scale and OnEnable restores it, so a reused instance starts at full size after Remove shrank it
 * to 20% and iTween's oncomplete message recycled it.
 */
using UnityEngine;
using EasyPooling;

namespace Combats
{
	public class CombatToken : MonoBehaviour
	{
		public SpriteRenderer TokenSprite;
		
		Vector3 initialScale;
		private void Awake()
		{
			initialScale = transform.localScale;
		}
		private void OnEnable()
		{
			transform.localScale = initialScale;
		}
		public void SetSprite(Sprite sprite)
		{
			TokenSprite.sprite = sprite;
		}
		
		public void Remove(float time = 0f, float delay = 0)
		{
			iTween.ScaleTo(gameObject, iTween.Hash( "scale", transform.localScale * 0.2f, "time", time, "delay", delay, "easetype", EaseType.easeInBack.ToString(), "oncomplete", "OnRemoveAnimationComplete"));
		}
		void OnRemoveAnimationComplete()
		{
			gameObject.Recycle();
		}
	}
}
