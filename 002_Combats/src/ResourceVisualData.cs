/*
 * Asset pairing a resource type with the sprite that shows it.
 */
using UnityEngine;

public class ResourceVisualData : ScriptableObject 
{
	public Resource resource;
	public Sprite sprite;
}
