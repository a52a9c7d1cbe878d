/*
 * Describes a dialog with a title, body text and up to three buttons through Inspector fields. It
 * turns them into a ModalPanelDetails and passes that to the DefaultDialogManager singleton, to
 * show at once or to register. FillDialog looks up every localization id on each call, and each
 * button slot whose text id is empty is set to null, so the described buttons follow the filled-in
 * ids.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[System.Serializable]
public class SimpleDialogBuilder : MonoBehaviour {

	[Header ("Dialog Type")]
	[Space (5f)]
	public Dialogs.DialogId dialogId;
	public BuildingType buildingType;

	[Header ("Dialog Title")]
	[Space (5f)]
	string titleText;
	public string titleTextId;
	public bool showCloseButton;
	[Header ("Dialog Text content")]
	[Space (5f)]
	string panelText;
	public string panelTextId;
	[Space (5f)]
	[Header ("Dialog Buttons")]
	public string button1TextId;
	public Sprite button1Background;
	public UnityAction action1;
	public UnityEvent buttonEvent1;
	public string button2TextId;
	public Sprite button2Background;
	public UnityAction action2;
	public UnityEvent buttonEvent2;
	public string button3TextId;
	public Sprite button3Background;
	public UnityAction action3;
	public UnityEvent buttonEvent3;

	private DefaultDialogManager defaultDialog;

	/// <summary>
	/// ShowDialog and RegisterDialog use this manager, so Awake must have run before either is
	/// called.
	/// </summary>
	private void Awake () {
		defaultDialog = Singleton<DefaultDialogManager>.Instance;
	}

	/// <summary>
	/// Passed as the action of the matching button. The bodies are empty, so clicks act only
	/// through the matching UnityEvent.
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

	public ModalPanelDetails FillDialog () {
		ModalPanelDetails dialog = new ModalPanelDetails ();
		dialog.dialogId = dialogId; 
		dialog.buildingType = buildingType;
		dialog.infoText = StringFromId (panelTextId);
		dialog.titleText = StringFromId (titleTextId);
		dialog.showCloseButton = showCloseButton;
		// Each slot is checked on its own, so gaps are allowed. For example, ids "", "" and "x"
		// give only button3Details. Each id is read through Length and so is expected to be
		// non-null.
		if (button1TextId.Length > 0) {
			dialog.button1Details = new EventButtonDetails ();
			dialog.button1Details.buttonTextTitle = StringFromId (button1TextId);
			dialog.button1Details.buttonBackground = button1Background;
			dialog.button1Details.action = Action1;
			dialog.button1Details.buttonEvent = buttonEvent1;
		} else {
			dialog.button1Details = null;
		}
		if (button2TextId.Length > 0) {
			dialog.button2Details = new EventButtonDetails ();
			dialog.button2Details.buttonTextTitle = StringFromId (button2TextId);
			dialog.button2Details.buttonBackground = button2Background;
			dialog.button2Details.action = Action2 ;
			dialog.button2Details.buttonEvent = buttonEvent2;
		} else {
			dialog.button2Details = null;
		}
		if (button3TextId.Length > 0) {
			dialog.button3Details = new EventButtonDetails ();
			dialog.button3Details.buttonTextTitle = StringFromId (button3TextId);
			dialog.button3Details.buttonBackground = button3Background;
			dialog.button3Details.action = Action3 ;
			dialog.button3Details.buttonEvent = buttonEvent3;
		} else {
			dialog.button3Details = null;
		}
		return dialog;
	}

	/// <summary>
	/// Shared lookup used for every text above; it returns whatever the localization configuration
	/// gives for the id.
	/// </summary>
	public string StringFromId (string id) {
		return Singleton<Configuration>.Instance.Localization.GetText (id);
	}
       
}
