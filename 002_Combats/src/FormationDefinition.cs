/*
 * Holds one formation's slot positions, listed in the same order as the stadium's field slots.
 */
using UnityEngine;

public class FormationDefinition : MonoBehaviour
{
	public Formation formation;
	public Vector3[] positions;
}
