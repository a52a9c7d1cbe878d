/*
 * Inspector references only: a subtitle, plus gold, mana and training blocks, each a GameObject
 * with two Text fields.
 */
using UnityEngine;
using UnityEngine.UI;


public class UpgradeNewBuildings : MonoBehaviour {
	public Text SubTitle;

	public GameObject goldB;
	public Text goldBText;
	public Text goldBQuantity;

	public GameObject manaB;
	public Text manaBText;
	public Text manaBQuantity;

	public GameObject trainingB;
	public Text trainingBText;
	public Text trainingQuantity;

}
