/*
 * Asset listing animator controllers for bounds blocks; one of them is picked at random for each
 * block.
 */
using UnityEngine;

public class EnvironmentVisualData : ScriptableObject 
{
	public RuntimeAnimatorController[] BoundsAnimatorControllers;

	public RuntimeAnimatorController RandomAnimatorController()
	{
		return BoundsAnimatorControllers[Random.Range(0, BoundsAnimatorControllers.Length)];
	}
}
