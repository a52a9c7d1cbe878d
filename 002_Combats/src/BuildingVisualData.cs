/*
 * Per-building-type asset that holds the footprint size and the sprites a lot shows for each state
 * and level.
 */
using UnityEngine;

public class BuildingVisualData : ScriptableObject 
{
	public BuildingType buildingType;
	public int2 dimensions;

	[Tooltip("This means that this building's level starts at -1")]
	public bool canBeDestroyed;

	public Sprite destroyedSprite;
	public Sprite beingBuiltSprite;
	public Sprite[] sprites;
}
