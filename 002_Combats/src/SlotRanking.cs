/*
 * One row of a ranking list, which Setup fills with a player's cups, name, position and avatar.
 * Rows behave as a single-selection group through a hud event. Selecting a row stores its user id
 * under a PlayerPrefs key and broadcasts UserClickOnUserRanking. Every listening row whose id
 * differs from the stored one then deselects itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SlotRanking : MonoBehaviour {
	/// <summary>
	/// These are PlayerPrefs keys: the first holds the selected row's user id, and the second is
	/// set to 1 by the fight button.
	/// </summary>
	static readonly string ID_COMBAT = "fighterID";
	static readonly string FORCE_COMBAT = "force";

	/// <summary>
	/// The delegate is kept in a field so that OnDestroy removes the same delegate that Start
	/// registered.
	/// </summary>
	UnityAction listener;

	[Space(5)]
	[Header ("General")]
	public Text username;
	public Text cupsNumber;
	public Text positionNumber;
	public Image userImage;
	public AvatarController Avatar;
	
	public Toggle userToggle;
	public GameObject normalState;
	public GameObject combatState;
	public GameObject onlineState;
	public Image backgroundImage;

	public bool isActive;
	public string idUser;

	private bool isSelected;

	//Info in combat
	public Text attack;
	public Text online;
	public string buttonAttackId = "000.text.attack";
	public string playerOnlineId = "000.text.player.online";
	
	private RankingEntry mRankingEntry;
		
	void Start(){
		isSelected = false;
		userToggle.onValueChanged.AddListener(OnChangeState);
		attack.text = Singleton<Configuration>.Instance.Localization.GetText(buttonAttackId);
		online.text = Singleton<Configuration>.Instance.Localization.GetText(playerOnlineId);
		listener = UserClickOnUserRanking;
		HudEventManager.StartListening (UIEvents.HudEvents.UserClickOnUserRanking, listener);
	}

	void OnDestroy(){
		HudEventManager.StopListening (UIEvents.HudEvents.UserClickOnUserRanking, listener);
	}

	public void Setup(RankingEntry rankingEntry, int position) {
		mRankingEntry = rankingEntry;

		cupsNumber.text = rankingEntry.Cups.ToString ();
		username.text = rankingEntry.UserName;
		positionNumber.text = position.ToString ();
		isActive = rankingEntry.IsActive;
		idUser = rankingEntry.IdUser;

		Avatar.Clear ();
		// Rows are matched to the player by name: the player's own row loads the local avatar, and
		// all others load by user id.
		if (rankingEntry.UserName == Singleton<Cache>.Instance.User.Name) {
			Avatar.LoadUserAvatar ();
		} else {
			Avatar.LoadOpponentAvatar (idUser);
		}
	}

	

	public void setActive(bool isActive){
	}

	public void OnChangeState(bool state){
		// The state argument is ignored, and selection flips on every value change. DeselectUser
		// sets the flag back to false without touching the toggle.
		isSelected = !isSelected;
		if (isSelected) {
			backgroundImage.color = new Color32(161,86,43,255);
			username.color = new Color32(255,255,255,255);
			positionNumber.color = new Color32(255,255,255,255);
			// Inactive users show the combat state and active users show the online state.
			if (!isActive) {
				normalState.SetActive(false);
				combatState.SetActive(true);
				onlineState.SetActive(false);
			} else {
				normalState.SetActive(false);
				combatState.SetActive(false);
				onlineState.SetActive(true);
			}
			// The id is written before the broadcast, so listeners compare against it. The sending
			// row keeps its selection because its own id matches.
			PlayerPrefs.SetString(ID_COMBAT, idUser);
			HudEventManager.TriggerEvent(UIEvents.HudEvents.UserClickOnUserRanking);
		} else {
			backgroundImage.color = new Color32(226,127,70,255);
			username.color = new Color32(50,50,50,255);
			positionNumber.color = new Color32(157,61,5,255);
			normalState.SetActive(true);
			combatState.SetActive(false);
			onlineState.SetActive(false);
		}
	}

	public void UserClickOnUserRanking(){
		// Only rows whose user id differs from the stored one are deselected.
		if (PlayerPrefs.GetString (ID_COMBAT) != idUser) {
			DeselectUser();
		}
	}

	public void DeselectUser(){
		isSelected = false;
		backgroundImage.color = new Color32(226,127,70,255);
		username.color = new Color32(50,50,50,255);
		positionNumber.color = new Color32(157,61,5,255);
		normalState.SetActive(true);
		combatState.SetActive(false);
		onlineState.SetActive(false);
	}

	public void OnButtonFight(){
		// This row writes the key but never reads it back.
		PlayerPrefs.SetInt (FORCE_COMBAT, 1);
	}
}
