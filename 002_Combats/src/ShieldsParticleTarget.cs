/*
 * Holds the shields particle prefab and the hit effect used by Effects.
 */
using UnityEngine;

public class ShieldsParticleTarget : MonoBehaviour
{
	public ResourceParticle ShieldsParticlePrefab;
	public GameObject hitPrefab;
}
