/*
 * The scene's place for popup dialogs: PopupDialogService spawns them under it from its prefab.
 */
using UnityEngine;

namespace FootballImperivm.UI
{
	public class PopupDialogCanvas : MonoBehaviour
	{
		[Header("Prefabs")]
		public Dialog DialogPrefab;
	}
}
