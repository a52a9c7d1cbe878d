/*
 * Shows the cached user's profile, resources and constructors, and sends name and city edits back
 * to the Cache singleton. Start hooks the input fields and the construction events. It also starts
 * Cache and Configuration initialization when neither is done or already running.
 * OnCacheInitialized must then be invoked once User exists: it fills the labels and subscribes to
 * user changes, which OnDestroy undoes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserGUIController : MonoBehaviour {
	public Village village;
	public Text idLabel;
	public InputField nameInputField;
	public InputField cityInputField;
	public Text languageLabel;
	public Text goldLabel;
	public Text manaLabel;
	public Text shieldsLabel;
	public Button addConstructorsButton;
	public Text constructorsLabel;
	
	void Start () {
		nameInputField.onEndEdit.AddListener (OnUserNameModified);
		cityInputField.onEndEdit.AddListener (OnUserCityNameModified);
		Singleton<Cache>.Instance.OnBuildingStart.AddListener (OnConstructionEvent);
		Singleton<Cache>.Instance.OnBuildingFinish.AddListener (OnConstructionEvent);
		// Both flags are checked so initialization is not started a second time while it is in
		// progress or already complete.
		if (!Singleton<Cache>.Instance.IsInitialized && !Singleton<Cache>.Instance.IsInitializing) {
			Singleton<Cache>.Instance.Initialize (false);
		}
		
		if (!Singleton<Configuration>.Instance.IsInitialized && !Singleton<Configuration>.Instance.IsInitializing) {
			Singleton<Configuration>.Instance.Initialize (false);
		}
	}

	void OnDestroy () {
		Singleton<Cache>.Instance.OnBuildingStart.RemoveListener (OnConstructionEvent);
		Singleton<Cache>.Instance.OnBuildingFinish.RemoveListener (OnConstructionEvent);
		if (Singleton<Cache>.Instance.User != null) {
			Singleton<Cache>.Instance.User.OnUserChanged -= OnUserChanged;
		}
	}

	/// <summary>
	/// The labels are filled once, then the method subscribes so later changes repaint them. User
	/// must be non-null at this point.
	/// </summary>
	public void OnCacheInitialized () {
		OnUserChanged (Singleton<Cache>.Instance.User);
		Singleton<Cache>.Instance.User.OnUserChanged += OnUserChanged;
	}

	public void OnUserChanged (User user) {
		idLabel.text = user.DeviceID;
		nameInputField.text = user.Name;
		cityInputField.text = user.CityName;
		languageLabel.text = user.Language;
		goldLabel.text = user.GoldStored.ToString ();
		manaLabel.text = user.ManaStored.ToString ();
		shieldsLabel.text = user.Shields.ToString ();
		UpdateConstructorsLabel ();
	}

	public void OnUserNameModified (string newName) {
		Singleton<Cache>.Instance.UserSetName (newName, null);
	}

	public void OnUserCityNameModified (string newName) {
		Singleton<Cache>.Instance.UserSetCityName (newName);
	}

	public void OnAddConstructor () {
		Singleton<Cache>.Instance.BuyConstructor ();
	}

	/// <summary>
	/// Starting or finishing a construction changes how many constructors are free, so only that
	/// label is refreshed.
	/// </summary>
	void OnConstructionEvent (ConstructionProcess process) {
		UpdateConstructorsLabel ();
	}

	void UpdateConstructorsLabel () {
		// The label reads free over total, for example "1/3" when FreeConstructors is 1 and
		// Constructors is 3.
		constructorsLabel.text = Singleton<Cache>.Instance.FreeConstructors.ToString() + "/" + Singleton<Cache>.Instance.User.Constructors.ToString ();
	}
}
