/*
 * Holds red and green button sprites assigned in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class OnlyReferences : MonoBehaviour {
	public Sprite RedButton;
	public Sprite GreenButton;

	
}
