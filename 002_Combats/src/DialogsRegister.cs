/*
 * Registers every dialog described on this GameObject. All SimpleDialogBuilder components go
 * first, then all InfoDialogBuilder components, each through its own RegisterDialog.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DialogsRegister : MonoBehaviour {
	public void RegisterAllDialogs() {
		// GetComponents searches only this GameObject, not its children.
		SimpleDialogBuilder[] twoButtonComps = gameObject.transform.GetComponents<SimpleDialogBuilder>();

		foreach(SimpleDialogBuilder dialogBuilder in twoButtonComps) {
			dialogBuilder.RegisterDialog();
		}

		InfoDialogBuilder[] infoButtonComps = gameObject.transform.GetComponents<InfoDialogBuilder>();

		foreach(InfoDialogBuilder dialogBuilder in infoButtonComps) {
			dialogBuilder.RegisterDialog();
		}
	}
}
