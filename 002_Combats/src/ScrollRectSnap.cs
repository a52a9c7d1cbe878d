using UnityEngine;

using UnityEngine.UI;

public class ScrollRectSnap : MonoBehaviour {

	public RectTransform panel;
	public RectTransform[] Elements;
	public RectTransform center;
	public ScrollRect scrollRect;

	public float velocityThreeshold;

	public float[] distance;

	private bool dragging = false;
	
	
	private int elementDistance;	
	private int closestElement;

	private int numElements;

	void Update () {
		float velocity = scrollRect.velocity.x;

		if (!dragging && Mathf.Abs(velocity) < velocityThreeshold) 
		{
			//Scroll to go snap to
			// find nearest icon to center
			for (int i = 0; i < Elements.Length; i++) {
				distance[i] = Mathf.Abs(center.transform.position.x - Elements[i].transform.position.x);
			}
			
			//Get the min distance
			float minDistance = Mathf.Min(distance);
			
			//Look for the game element index with the min distance
			for (int a = 0; a < Elements.Length; a++) {
				if (minDistance == distance[a]) {
					closestElement = a;
				}
			}
			
			LerpToElement(closestElement * -elementDistance);

		}

	}
	
	//Called from the owner to setup the element distance
	public void Setup(RectTransform[] elements)
	{
		Elements = elements;
		numElements = Elements.Length;
		
		this.distance = new float[numElements];
		
		//Get the distance between elements
		if (numElements > 1) {
			elementDistance = (int)Mathf.Abs(Elements [1].GetComponent<RectTransform> ().anchoredPosition.x - Elements[0].GetComponent<RectTransform>().anchoredPosition.x);
		}
	}
	//main function to centre and item in the list
	public void CenterOn(int index)
	{
		//snap to element index, if it's available
		if (Elements.Length > index) {
			
			Vector2 newPos = new Vector2(index * -elementDistance, panel.anchoredPosition.y);
			panel.anchoredPosition = newPos;
			
		}
	}
	
	private void LerpToElement(float position)
	{
		//Lerp from the current Pos to the needed one
		float newX  = Mathf.Lerp(panel.anchoredPosition.x, position, Time.deltaTime * 5f);
		Vector2 newPos = new Vector2(newX, panel.anchoredPosition.y);
		panel.anchoredPosition = newPos;
	}


	public void StartDrag()
	{
		dragging = true;
	}

	public void EndDrag()
	{
		dragging = false;
	}
}
