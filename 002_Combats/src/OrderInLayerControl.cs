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
			sr = base.transform.GetComponent<SpriteRenderer>();
		}
		if (isCanvas)
		{
			cv = base.transform.GetComponent<Canvas>();
		}
	}

	private void Update()
	{
		int num = Mathf.Abs((int)(base.transform.position.y * 10f) - 30);
		if (isSprite)
		{
			sr.sortingOrder = num;
		}
		if (isCanvas)
		{
			cv.sortingOrder = num;
		}
	}
}
