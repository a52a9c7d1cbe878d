/*
 * Describes an information dialog through Inspector fields and turns it into a ModalPanelDetails.
 * The result is handed to the DefaultDialogManager singleton, either to show now or to register.
 * FillDialog looks up each localization id, copies the flags, creates slider details only for
 * sliders that are switched on, and describes at most one button.
 */
using UnityEngine;
using UnityEngine.Events;
using FootballImperivm.UI;

[System.Serializable]
public class InfoDialogBuilder : MonoBehaviour {
	[Header ("Dialog Type")]
	[Space (5f)]
	public Dialogs.DialogId dialogId;
	public BuildingType buildingType;

	[Header ("Title")]
	[Space (5f)]
	string titleText;
	public string titleTextId;
	public bool showCloseButton;
	[Space (5f)]
	[Header ("Text Content")]

	string infoText;
	public string InfoTextId;
	[Space (5f)]
	[Header ("Slider1")]
	public bool showSlider1;
	public bool showIcon1;
	public bool showTrainingIcon;
	public bool showStadiumIcon;
	string sliderText1;
	public string sliderText1Id;
	string sliderContentText1;
	public string sliderContentText1Id;

	[Space (5f)]
	[Header ("Slider2")]
	public bool showSlider2;
	public bool showIcon2;
	string sliderText2;
	public string sliderText2Id;
	string sliderContentText2;
	public string sliderContentText2Id;

	[Header ("Slider3")]
	[Space (5f)]
	public bool showSlider3;
	public bool showIcon3;
	string sliderText3;
	public string sliderText3Id;
	string sliderContent3Text;
	public string sliderContentText3Id;


	[Space (5f)]
	[Header ("Close Button")]
	public string button1TextId;
	public Sprite button1Background;
	public UnityAction action1;
	public UnityEvent buttonEvent1;

	private DefaultDialogManager defaultDialog;

	/// <summary>
	/// ShowDialog and RegisterDialog use the manager captured here, so they depend on Awake having
	/// run first.
	/// </summary>
	private void Awake () {
		defaultDialog = Singleton<DefaultDialogManager>.Instance;
	}

	/// <summary>
	/// Handed to the button as its action. The bodies are empty, so clicks take effect only through
	/// the matching UnityEvent.
	/// </summary>
	public void Action1 () {
	}

	public void Action2 () {
	}

	public void Action3 () {
	}

	public void ShowDialog () {
		defaultDialog.ShowDialog (FillDialog ());
	}

	public void RegisterDialog () {
		defaultDialog.RegisterDialog (FillDialog ());
	}

	/// <summary>
	/// Each call builds a new details object and looks up every text again from the current
	/// localization.
	/// </summary>
	public ModalPanelDetails FillDialog () {
		ModalPanelDetails dialog = new ModalPanelDetails ();
		dialog.dialogId = dialogId; 
		dialog.buildingType = buildingType;
		dialog.showCloseButton = showCloseButton;
		dialog.titleText = StringFromId (titleTextId);
		dialog.infoText = StringFromId (InfoTextId);

		dialog.showTrainingIcon = showTrainingIcon;
		dialog.showStadiumIcon = showStadiumIcon;

		// Sliders that are switched off get no SliderDetails assigned.
		if (showSlider1) {
			dialog.slider1Details = new SliderDetails ();
			dialog.slider1Details.showIcon = showIcon1;
			dialog.slider1Details.sliderText = StringFromId (sliderText1Id);
		}

		if (showSlider2) {
			dialog.slider2Details = new SliderDetails ();
			dialog.slider2Details.showIcon = showIcon2;
			dialog.slider2Details.sliderText = StringFromId (sliderText2Id);
		}

		if (showSlider3) {
			dialog.slider3Details = new SliderDetails ();
			dialog.slider3Details.showIcon = showIcon3;
			dialog.slider3Details.sliderText = StringFromId (sliderText3Id);
		}

		// An empty id means no button. The id is read through Length directly, so it is expected
		// to be non-null.
		if (button1TextId.Length > 0) {
			dialog.button1Details = new EventButtonDetails ();
			dialog.button1Details.buttonTextTitle = StringFromId (button1TextId);
			dialog.button1Details.buttonBackground = button1Background;
			dialog.button1Details.action = Action1;
			dialog.button1Details.buttonEvent = buttonEvent1;
		} else {
			dialog.button1Details = null;
		}
		return dialog;
	}

	public string StringFromId (string id) {
		return Singleton<Configuration>.Instance.Localization.GetText (id);
	}
}
