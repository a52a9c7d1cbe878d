/*
 * Fills an icon and a label; the icon goes through overrideSprite, leaving Image.sprite unchanged.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class IconAndTextPanel : MonoBehaviour {
	public Image Icon;
	public Text Text;

	public void Setup(Sprite icon, string text) {
		Icon.overrideSprite = icon;
		Text.text = text;
	}
}
