/*
 * Shows one health pip; SetFill turns its fill image on or off.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthSlot : MonoBehaviour {
	
	public Image Fill;

//Class's Methods
	public void SetFill(bool enable) {
		Fill.gameObject.SetActive(enable);
	}
}
