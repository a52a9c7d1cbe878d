/*
 * The village scene: the camera, the isometric village with its lots and bounds, the HUD, the
 * dialogs raised once Cache and Configuration are ready, and the door to the combat. The sizes are
 * in tiles: lots of 3x3 around a 6x6 stadium lot at the origin, where the game server puts the
 * starting buildings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
	public static class VillageSceneBuilder
	{
		static readonly int2 VILLAGE = new int2(18, 18);
		static readonly int2 LOT = new int2(3, 3);
		static readonly int2 STADIUM = new int2(6, 6);
		static readonly int2 BOUND = new int2(3, 3);

		public static void Build()
		{
			Transform prefabs = Scenes.PrefabHolder();
			AddCamera();
			AddVillage(prefabs);
			AddHud();
			AddSubMenu();
			AddDialogs();
			AddCombatDoor();
		}

		static void AddCamera()
		{
			Scenes.Add<Camera>("Main Camera");
			Scenes.Add<EventSystem>("EventSystem");
		}

		#region Village

		static void AddVillage(Transform prefabs)
		{
			Village village = Scenes.Add<Village>("Village");
			village.VillageDimensions = VILLAGE;
			village.lotDimensions = LOT;
			village.boundDimensions = BOUND;
			village.buildingVisuals = BuildingVisuals();
			village.lotPrefab = LotPrefab(prefabs);
			village.boundsBlockPrefab = BoundsBlockPrefab(prefabs);
			village.ResourceBalloonPrefab = ResourceBalloonPrefab(prefabs);
			village.constructionBarPrefab = Scenes.Add<ConstructionBarController>("ConstructionBar", prefabs);
			village.constructionBarPrefab.mBar = AddBar("Bar", village.constructionBarPrefab.transform);
			village.TrainingBalloonPrefab = BalloonPrefab(prefabs);

			IsoGrid grid = village.GetComponent<IsoGrid>();
			grid.offset = new int2(-(VILLAGE.x - STADIUM.x) / 2, -(VILLAGE.y - STADIUM.y) / 2);
			grid.width = VILLAGE.x;
			grid.height = VILLAGE.y;
			grid.debug = false;
			grid.cellPrefab = Scenes.Add<IsoCell>("Cell", prefabs);
			Scenes.Add<IsoMesh>("Iso Mesh", village.transform);
		}

		static List<BuildingVisualData> BuildingVisuals()
		{
			return new List<BuildingVisualData>
			{
				Visual(BuildingType.Stadium, STADIUM, true, 4),
				Visual(BuildingType.GoldMine, LOT, false, 4),
				Visual(BuildingType.ManaExtractor, LOT, false, 4),
				Visual(BuildingType.TrainCircus, LOT, false, 4),
				Visual(BuildingType.HeroesQuarry, LOT, true, 3)
			};
		}

		// A sprite for the ruins, the scaffolding and each level, named after what it shows.
		static BuildingVisualData Visual(BuildingType type, int2 dimensions, bool canBeDestroyed, int levels)
		{
			BuildingVisualData visual = ScriptableObject.CreateInstance<BuildingVisualData>();
			visual.name = type.ToString();
			visual.buildingType = type;
			visual.dimensions = dimensions;
			visual.canBeDestroyed = canBeDestroyed;
			visual.destroyedSprite = new Sprite { name = type + " ruins" };
			visual.beingBuiltSprite = new Sprite { name = type + " under construction" };
			visual.sprites = new Sprite[levels];
			for (int i = 0; i < levels; i++)
			{
				visual.sprites[i] = new Sprite { name = type + " level " + i };
			}
			return visual;
		}

		static BuildingController LotPrefab(Transform prefabs)
		{
			BuildingController lot = Scenes.Add<BuildingController>("Lot", prefabs);
			lot.GroundSelection = Scenes.Add<GroundSelection>("GroundSelection", lot.transform);
			lot.BuildingSprite = Scenes.Add<SpriteRenderer>("BuildingSprite", lot.transform);
			return lot;
		}

		static BoundsBlock BoundsBlockPrefab(Transform prefabs)
		{
			BoundsBlock block = Scenes.Add<BoundsBlock>("BoundsBlock", prefabs);
			block.gameObject.AddComponent<SpriteRenderer>();
			block.gameObject.AddComponent<Animator>();
			block.EnvironmentData = ScriptableObject.CreateInstance<EnvironmentVisualData>();
			block.EnvironmentData.BoundsAnimatorControllers = new[] { new RuntimeAnimatorController { name = "Trees" } };
			return block;
		}

		static ResourceBalloonController ResourceBalloonPrefab(Transform prefabs)
		{
			ResourceBalloonController balloon = Scenes.Add<ResourceBalloonController>("ResourceBalloon", prefabs);
			balloon.gameObject.AddComponent<CanvasGroup>();
			balloon.Balloon = Scenes.Add<Image>("Balloon", balloon.transform).transform;
			balloon.resourceVisualData = new List<ResourceVisualData> { ResourceVisual(Resource.Gold), ResourceVisual(Resource.Mana) };
			return balloon;
		}

		static ResourceVisualData ResourceVisual(Resource resource)
		{
			ResourceVisualData visual = ScriptableObject.CreateInstance<ResourceVisualData>();
			visual.resource = resource;
			visual.sprite = new Sprite { name = resource.ToString() };
			return visual;
		}

		static BalloonController BalloonPrefab(Transform prefabs)
		{
			BalloonController balloon = Scenes.Add<BalloonController>("TrainingBalloon", prefabs);
			balloon.gameObject.AddComponent<CanvasGroup>();
			balloon.Balloon = Scenes.Add<Image>("Balloon", balloon.transform).transform;
			return balloon;
		}

		#endregion

		#region HUD

		static void AddHud()
		{
			HudController hud = Scenes.Add<HudController>("Hud");
			hud.Blocker = Scenes.Add<BlockingPanel>("Blocker", hud.transform);
			hud.userPanel = Scenes.Add<UserPanelController>("UserPanel", hud.transform);
			hud.resourceBarsPanel = AddResourceBars(hud.transform);

			VillageMenu villageMenu = Scenes.Add<VillageMenu>("VillageMenu", hud.transform);
			villageMenu.workersBar = AddBar("WorkersBar", villageMenu.transform);
			hud.menus.Add(villageMenu);
		}

		static ResourceBarsController AddResourceBars(Transform hud)
		{
			ResourceBarsController bars = Scenes.Add<ResourceBarsController>("ResourceBars", hud);
			bars.goldBar = AddBar("GoldBar", bars.transform);
			bars.manaBar = AddBar("ManaBar", bars.transform);
			bars.trainSlotsBar = AddBar("TrainSlotsBar", bars.transform);
			bars.coinsBar = AddBar("CoinsBar", bars.transform);
			return bars;
		}

		// A bar: a slider and the text of its value.
		static BarController AddBar(string name, Transform parent)
		{
			BarController bar = Scenes.Add<BarController>(name, parent);
			bar.barSlider = Scenes.Add<Slider>("Slider", bar.transform);
			bar.innerText = Scenes.Add<Text>("Text", bar.transform);
			return bar;
		}

		#endregion

		static void AddSubMenu()
		{
			Scenes.Add<SubMenuController>("SubMenu");
		}

		// The dialogs that show once Cache and Configuration are ready: the registered ones, the
		// failed battle and offline attacks, and the promo or push page.
		static void AddDialogs()
		{
			Scenes.Add<HudEventManager>("HudEventManager");
			DefaultDialogManager dialogs = Scenes.Add<DefaultDialogManager>("Dialogs");
			dialogs.slider1 = AddBar("Slider1", dialogs.transform);
			dialogs.slider2 = AddBar("Slider2", dialogs.transform);
			dialogs.slider3 = AddBar("Slider3", dialogs.transform);
			DialogsRegister register = Scenes.Add<DialogsRegister>("DialogsRegister");
			BattleDialogsManager battleDialogs = Scenes.Add<BattleDialogsManager>("BattleDialogs");
			NotificationsDialogManager notificationDialogs = Scenes.Add<NotificationsDialogManager>("NotificationDialogs");

			AfterConfigCache ready = Scenes.Add<AfterConfigCache>("AfterConfigCache");
			ready.OnConfigCacheReady.AddListener(register.RegisterAllDialogs);
			ready.OnConfigCacheReady.AddListener(battleDialogs.OnConfigCacheReady);
			ready.OnConfigCacheReady.AddListener(notificationDialogs.OnConfigCacheReady);
		}

		static void AddCombatDoor()
		{
			Combats.SceneLoader combat = Scenes.Add<Combats.SceneLoader>("CombatLoader");
			combat.sceneName = Scenes.Combat;
		}
	}
}
