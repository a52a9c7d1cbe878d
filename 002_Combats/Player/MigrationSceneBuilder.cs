/*
 * The migration scene, which the game status sends the player to: the notice, in the loading
 * popup, once Cache and Configuration are ready, and the Facebook link that it offers.
 */
using UnityEngine;

namespace Player
{
	public static class MigrationSceneBuilder
	{
		public static void Build()
		{
			Transform prefabs = Scenes.PrefabHolder();
			Canvas canvas = Scenes.Add<Canvas>("Canvas");
			MigrationManager migration = Scenes.Add<MigrationManager>("Migration");
			migration.Popup = InitialLoadingSceneBuilder.AddPopup(canvas.transform, prefabs);
			migration.facebookLogger = Scenes.Add<FacebookLogger>("FacebookLogger");
			AddFacebookLink(prefabs);

			AfterConfigCache ready = Scenes.Add<AfterConfigCache>("AfterConfigCache");
			ready.OnConfigCacheReady.AddListener(migration.Launch);
		}

		// What the Facebook link of the notice shows: the terms page, in the web page dialog over
		// the camera's view, which the HUD's event closes.
		static void AddFacebookLink(Transform prefabs)
		{
			Scenes.Add<Camera>("Main Camera");
			Scenes.Add<HudEventManager>("HudEventManager");
			Scenes.Add<NotificationsDialogManager>("NotificationDialogs").notifDialog = VillageSceneBuilder.WebPageDialogPrefab(prefabs);
		}
	}
}
