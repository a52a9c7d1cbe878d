/*
 * Holds the gold particle prefab and the hit effect used by Effects.
 */
using UnityEngine;

public class GoldParticleTarget : MonoBehaviour
{
	public ResourceParticle GoldParticlePrefab;
	public GameObject hitPrefab;
}
