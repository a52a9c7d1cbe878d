/*
 * Shows or hides a health cube's fill child, which CombatsHealthBar.SetHealth uses to mark cubes
 * as full or empty.
 */
using UnityEngine;

public class CombatsHealthCube : MonoBehaviour
{
	public Transform FillImage;

	public void SetFill(bool fill)
	{
		FillImage.gameObject.SetActive(fill);
	}
}
