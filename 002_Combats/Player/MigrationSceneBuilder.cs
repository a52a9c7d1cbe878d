/*
 * The migration scene, which the game status sends the player to: the notice, in the loading
 * popup, once Cache and Configuration are ready.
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

			AfterConfigCache ready = Scenes.Add<AfterConfigCache>("AfterConfigCache");
			ready.OnConfigCacheReady.AddListener(migration.Launch);
		}
	}
}
