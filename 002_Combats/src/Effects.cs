/*
 * Spawns a burst of resource particles around a point and then flies each one to the matching
 * gold, mana or shields target in the scene. SpawnEffect scatters the particles with iTween, and
 * each tween's completion calls one of the Collect methods by name on this object. That method
 * hands the particle to ResourceParticle.MoveToHitPoint, which flies it to the target's position.
 * The targets are found lazily and cached.
 */
using UnityEngine;

public class Effects : Singleton<Effects>
{
	private GoldParticleTarget _goldParticleTarget;
	public GoldParticleTarget goldParticleTarget {
		get {
			// Unity's overloaded == treats a destroyed object as null, so the search runs again if
			// the cached target has been destroyed.
			if(_goldParticleTarget == null) {
				_goldParticleTarget = Object.FindObjectOfType<GoldParticleTarget>();
			}

			return _goldParticleTarget;
		}
	}

	private ManaParticleTarget _manaParticleTarget;
	public ManaParticleTarget manaParticleTarget {
		get {
			if(_manaParticleTarget == null) {
				_manaParticleTarget = Object.FindObjectOfType<ManaParticleTarget>();
			}
			
			return _manaParticleTarget;
		}
	}

	private ShieldsParticleTarget _shieldsParticleTarget;
	public ShieldsParticleTarget shieldsParticleTarget {
		get {
			if(_shieldsParticleTarget == null) {
				_shieldsParticleTarget = Object.FindObjectOfType<ShieldsParticleTarget>();
			}
			
			return _shieldsParticleTarget;
		}
	}

	public void SpawnEffect(Vector3 position, int amount, ResourceParticle particlePrefab, string soundName, string onCompleteCallback) {
		// The scatter radius grows with the count; for example, 20 particles spread within a
		// 2-unit circle. If amount is zero, the sound still plays but nothing spawns.
		float moveRange = amount / 10f;
		Singleton<SoundManager>.Instance.PlaySoundByName(soundName);

		for(int i = 0; i < amount; i ++) {
			// Each particle starts one unit toward -z from the given position, and its scale is
			// picked at random between 0.5 and 1.
			ResourceParticle newParticle = particlePrefab.Spawn(position - Vector3.forward, Quaternion.Euler(0f, 0f, Random.value));
			newParticle.transform.localScale = Vector3.one * (0.5f + Random.value * 0.5f);

			// The oncomplete name must match a method on this object. The particle itself is
			// passed as the parameter, which the Collect method casts back to ResourceParticle.
			iTween.MoveTo(newParticle.gameObject, iTween.Hash("position", position + (Vector3)Random.insideUnitCircle * moveRange, "time", 0.5f + Random.value * 0.5f,
			                                                  "ease", EaseType.easeInExpo, "oncomplete", onCompleteCallback, "oncompletetarget", gameObject, "oncompleteparams", newParticle));
		}
	}

	public void SpawnGoldEffect(Vector3 position, int amount) {
		SpawnEffect(position, amount, goldParticleTarget.GoldParticlePrefab, "GoldAppear", "CollectGoldEffect");
	}

	public void SpawnManaEffect(Vector3 position, int amount) {
		SpawnEffect(position, amount, manaParticleTarget.ManaParticlePrefab, "ManaAppear", "CollectManaEffect");
	}

	public void SpawnShieldsEffect(Vector3 position, int amount) {
		SpawnEffect(position, amount, shieldsParticleTarget.ShieldsParticlePrefab, "GoldAppear", "CollectShieldsEffect");
	}

	void CollectGoldEffect(Object newParticle) {
		// Each particle flies for a random 0.5–1 s to the target's current position with no delay.
		float time = 0.5f + Random.value * 0.5f;
		ResourceParticle particle = newParticle as ResourceParticle;
		particle.MoveToHitPoint(goldParticleTarget.hitPrefab, goldParticleTarget.transform.position, time, 0f, EaseType.easeInExpo);
	}

	void CollectManaEffect(Object newParticle) {
		float time = 0.5f + Random.value * 0.5f;
		ResourceParticle particle = newParticle as ResourceParticle;
		particle.MoveToHitPoint(manaParticleTarget.hitPrefab, manaParticleTarget.transform.position, time, 0f, EaseType.easeInExpo);
	}

	void CollectShieldsEffect(Object newParticle) {
		float time = 0.5f + Random.value * 0.5f;
		ResourceParticle particle = newParticle as ResourceParticle;
		particle.MoveToHitPoint(shieldsParticleTarget.hitPrefab, shieldsParticleTarget.transform.position, time, 0f, EaseType.easeInExpo);
	}
}
