/*
 * Holds the mana particle prefab and the hit effect used by Effects.
 */
using UnityEngine;

public class ManaParticleTarget : MonoBehaviour
{
	public ResourceParticle ManaParticlePrefab;
	public GameObject hitPrefab;
}
