using UnityEngine;
using UnityEngine.UI;

public class MessageTextChat : MonoBehaviour {

	public Text textMessage;

	public string username;
	public string message;
	public string color;
	public string hour;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		//Ajust element size
		
		// Get the label's preset height.
		float preferredHeight = textMessage.preferredHeight ;
		
		// Get the layout element.
		LayoutElement layoutElmnt = this.gameObject.GetComponent<LayoutElement> ();
		
		// Change the minHeight of the layout element.
		layoutElmnt.minHeight = preferredHeight ;
		
	}


	public void DrawMessage(){
		string sub = color.Substring (2, color.Length-2);
		textMessage.text = "<color=#"+sub+">"+username+" </color> : "+message;
	}
	
}
