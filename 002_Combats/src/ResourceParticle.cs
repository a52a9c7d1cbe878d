/*
 * A single resource particle. It is flown to a hit point, and on arrival it plays its sound,
 * spawns a short-lived hit effect, and recycles itself.
 */
using UnityEngine;

public class ResourceParticle : MonoBehaviour
{
	public string SoundOnHit;
	
	GameObject mHitEffectPrefab;
	Vector3 mHitPointPosition;
	
	void Awake() {
		iTweenExtensions.Init(gameObject);
	}
	
	public void MoveToHitPoint(GameObject hitEffectPrefab, Vector3 position, float time, float delay, EaseType easeType) {
		mHitEffectPrefab = hitEffectPrefab;
		mHitPointPosition = position;
		
		// OnHit is called by name when the tween completes; the prefab and position stored above
		// are what it uses.
		iTween.MoveTo(gameObject, iTween.Hash("position", position, "time", time, "delay", delay, "easetype", easeType.ToString(), "oncomplete", "OnHit"));
	}
	
	void OnHit() {
		if(!string.IsNullOrEmpty(SoundOnHit)) {
			Singleton<SoundManager>.Instance.PlaySoundByName(SoundOnHit);
		}
		
		if(mHitEffectPrefab != null) {
			GameObject effect = mHitEffectPrefab.Spawn(mHitPointPosition, Quaternion.identity);
			// The hit effect is removed after one second, and the particle then returns through
			// Recycle, which pairs with the Spawn that created it.
			Destroy(effect, 1f);
		}
		
		this.Recycle();
	}
}
