/*
 * Shows a migration popup with an accept button that opens the landing page. If the user has not
 * linked Facebook, the popup also offers a button to link it. After a successful link, the popup
 * is rebuilt without that button and with the already-logged-in text.
 */
using UnityEngine;

public class MigrationManager : MonoBehaviour
{
	readonly static string MIGRATION_LANDING_PAGE = "http://migration.example/";
	readonly static string ALREADY_LOGGED_IN = "1100.txt.already.logged.in";
	readonly static string NOT_LOGGED_IN = "1100.txt.not.logged.in";
	readonly static string PRESERVE_GAME = "1100.txt.preserve.game";

	[Header("References")]
	public LoadingPopup Popup;
	public FacebookLogger facebookLogger;
	
	bool alreadyLaunched;

	public void Launch() {
		// The guard makes repeated Launch calls show the popup only once.
		if(!alreadyLaunched) {
			alreadyLaunched = true;

			ShowPopup();
		}
	}

	void ShowPopup(bool removeFacebookButton = false) {
		Localisation loc = Singleton<Configuration>.Instance.Localization;

		Popup.AddButton(loc.GetText(Localisation.ACCEPT), delegate {
			Application.OpenURL(MIGRATION_LANDING_PAGE);
		});

		string bodyText;

		// The three text constants are localisation keys passed to GetText.
		if(!Singleton<Cache>.Instance.User.IsFacebookLinked && !removeFacebookButton) {
			bodyText = loc.GetText(NOT_LOGGED_IN);

			Popup.AddButton(Popup.FacebookButton, loc.GetText(PRESERVE_GAME), delegate {
				facebookLogger.LinkToFacebook(OnFacebookLinkTried);
			});
		}
		else {
			bodyText = loc.GetText(ALREADY_LOGGED_IN);
		}
		
		Popup.Show(string.Empty, bodyText, null, null);
	}

	void OnFacebookLinkTried(bool result) {
		// A failed link attempt leaves the current popup showing unchanged.
		if(result) {
			Popup.HidePanel();
			ShowPopup(true);
		}
	}
}
