/*
 * The popup dialogs: each one is a copy of the dialog prefab of the scene's PopupDialogCanvas,
 * spawned under it.
 */
using UnityEngine;

namespace FootballImperivm.UI
{
	public class PopupDialogService : DialogService
	{
		protected override Dialog CreateDialog()
		{
			PopupDialogCanvas canvas = Object.FindObjectOfType<PopupDialogCanvas>();
			Dialog dialog = canvas.DialogPrefab.Spawn(canvas.transform);
			dialog.transform.localScale = Vector3.one;
			return dialog;
		}
	}
}
