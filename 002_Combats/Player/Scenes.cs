/*
 * The game's scenes by name, each registered with its builder, and the small steps the builders
 * share: a root object with a component, the holder of its prefabs, and the fighters' blank art.
 */
using UnityEngine;

namespace Player
{
	public static class Scenes
	{
		public static readonly string InitialLoading = "InitialLoadingScene";
		public static readonly string Village = "Village";
		public static readonly string Migration = "MigrationScene";
		public static readonly string Combat = "Combats";

		public static void RegisterAll()
		{
			EngineLoop.RegisterScene(InitialLoading, InitialLoadingSceneBuilder.Build);
			EngineLoop.RegisterScene(Village, VillageSceneBuilder.Build);
			EngineLoop.RegisterScene(Migration, MigrationSceneBuilder.Build);
			EngineLoop.RegisterScene(Combat, CombatSceneBuilder.Build);
		}

		/// <summary>
		/// A new object (under the parent, if any) with the component.
		/// </summary>
		public static T Add<T>(string name, Transform parent = null) where T : Component
		{
			GameObject go = new GameObject(name);
			if (parent != null)
			{
				go.transform.SetParent(parent, false);
			}
			return go.AddComponent<T>();
		}

		/// <summary>
		/// The holder of a scene's prefabs, which are assets: out of the scene, so that its wiring
		/// never takes one for a scene object, and inactive, so that they neither wake nor are
		/// found, while their copies are active.
		/// </summary>
		public static Transform PrefabHolder()
		{
			GameObject holder = new GameObject("Prefabs");
			holder.SetActive(false);
			Object.DontDestroyOnLoad(holder);
			return holder.transform;
		}

		/// <summary>
		/// The medals, avatars and torsos of the four ranks, D to A: a blank sprite each.
		/// </summary>
		public static FighterVisualData FighterVisuals()
		{
			FighterVisualData visuals = ScriptableObject.CreateInstance<FighterVisualData>();
			visuals.Medal = RankSprites("Medal");
			visuals.Avatar = RankSprites("Avatar");
			visuals.OpponentAvatar = RankSprites("Opponent avatar");
			visuals.HeroTorso = RankSprites("Hero torso");
			visuals.OpponentHeroTorso = RankSprites("Opponent hero torso");
			visuals.HeroMedal = RankSprites("Hero medal");
			return visuals;
		}

		static Sprite[] RankSprites(string name)
		{
			return new[] { new Sprite { name = name + " D" }, new Sprite { name = name + " C" }, new Sprite { name = name + " B" }, new Sprite { name = name + " A" } };
		}
	}
}
