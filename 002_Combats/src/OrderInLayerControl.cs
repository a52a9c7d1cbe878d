/*
 * Every frame, in the editor as well, sets the sprite's and/or canvas's sorting order from world
 * height.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OrderInLayerControl : MonoBehaviour
{
	public bool isSprite;

	public bool isCanvas;

	private SpriteRenderer sr;

	private Canvas cv;

	private void Awake()
	{
		if (isSprite)
		{
			sr = transform.GetComponent<SpriteRenderer>();
		}
		if (isCanvas)
		{
			cv = transform.GetComponent<Canvas>();
		}
	}

	private void Update()
	{
		// The cast truncates, then the distance from 30 is taken. For example, y 1.5 gives 15, and
		// y 5 gives 20.
		int order = Mathf.Abs((int)(transform.position.y * 10f) - 30);
		if (isSprite)
		{
			sr.sortingOrder = order;
		}
		if (isCanvas)
		{
			cv.sortingOrder = order;
		}
	}
}
