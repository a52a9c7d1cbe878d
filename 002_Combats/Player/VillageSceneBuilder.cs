/*
 * The village scene: the camera, the isometric village with its lots and bounds, the HUD, the
 * dialogs raised once Cache and Configuration are ready, and the door to the combat. The sizes are
 * in tiles: lots of 3x3 around a 3x3 stadium lot at the origin, where the game server puts the
 * starting buildings.
 */
using System.Collections.Generic;
using FootballImperivm.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Player
{
	public static class VillageSceneBuilder
	{
		static readonly int2 VILLAGE = new int2(15, 15);
		static readonly int2 LOT = new int2(3, 3);
		static readonly int2 STADIUM = new int2(3, 3);
		static readonly int2 BOUND = new int2(3, 3);

		public static void Build()
		{
			Transform prefabs = Scenes.PrefabHolder();
			AddCamera();
			Village village = AddVillage(prefabs);
			AddDialogs(prefabs);
			AddHud(prefabs);
			AddSubMenu(village);
			AddTutorial(village);
			AddPopupDialogs(prefabs);
			AddLinks();
			Button attack = AddCombatDoor();
			AddChat(prefabs);
			AddLabels(attack.transform);
			Scenes.Add<SceneLoadedNotifier>("SceneLoadedNotifier");
		}

		static void AddCamera()
		{
			Scenes.Add<Camera>("Main Camera");
			Scenes.Add<EventSystem>("EventSystem");
			Scenes.Add<ApplicationFocusManager>("ApplicationFocusManager");
		}

		#region Village

		static Village AddVillage(Transform prefabs)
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
			village.ResourceBonusTextPrefab = Scenes.Add<Text>("ResourceBonusText", prefabs).gameObject;
			village.ResourceBonusTextPrefab.AddComponent<ResourceBonusText>();

			IsoGrid grid = village.GetComponent<IsoGrid>();
			grid.offset = new int2(-(VILLAGE.x - STADIUM.x) / 2, -(VILLAGE.y - STADIUM.y) / 2);
			grid.width = VILLAGE.x;
			grid.height = VILLAGE.y;
			grid.debug = false;
			grid.cellPrefab = Scenes.Add<IsoCell>("Cell", prefabs);
			Scenes.Add<IsoMesh>("Iso Mesh", village.transform);
			return village;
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

		static void AddHud(Transform prefabs)
		{
			HudController hud = Scenes.Add<HudController>("Hud");
			hud.Blocker = Scenes.Add<BlockingPanel>("Blocker", hud.transform);
			hud.Blocker.CanvasGroup = Scenes.Add<CanvasGroup>("Panel", hud.Blocker.transform);
			hud.Blocker.CanvasGroup.alpha = 0f;
			hud.Blocker.CanvasGroup.blocksRaycasts = false;
			hud.Blocker.CanvasGroup.gameObject.SetActive(false);
			hud.userPanel = Scenes.Add<UserPanelController>("UserPanel", hud.transform);
			hud.resourceBarsPanel = AddResourceBars(hud.transform);
			AddTutorialMenu(hud);

			VillageMenu villageMenu = Scenes.Add<VillageMenu>("VillageMenu", hud.transform);
			villageMenu.workersBar = AddBar("WorkersBar", villageMenu.transform);
			hud.menus.Add(villageMenu);
			hud.menus.Add(AddConstructionMenu(hud.transform, prefabs));
			AddCollectEffects(hud.resourceBarsPanel, prefabs);
			AddSoundsAndNotifications(hud.transform, prefabs);
			AddBattleButtons(hud);
			AddShieldsShop(hud, prefabs);
			AddSettingsMenu(hud, prefabs);
			AddFighterMenus(hud, villageMenu, prefabs);
		}

		// The menu of the buildings to build on an empty lot: a card each, whose button chooses it.
		static ConstructionMenu AddConstructionMenu(Transform hud, Transform prefabs)
		{
			ConstructionMenu menu = Scenes.Add<ConstructionMenu>("ConstructionMenu", hud);
			menu.BuildingSlotContainer = new GameObject("Slots").transform;
			menu.BuildingSlotContainer.SetParent(menu.transform, false);
			menu.BuildingSlotPrefab = Scenes.Add<NewBuildingSlotGUI>("BuildingSlot", prefabs);
			Button choose = menu.BuildingSlotPrefab.gameObject.AddComponent<Button>();
			choose.onClick.AddListener(menu.BuildingSlotPrefab.OnTouched);
			return menu;
		}

		// The gold and mana that a collection sends flying to their bars.
		static void AddCollectEffects(ResourceBarsController bars, Transform prefabs)
		{
			bars.goldBar.gameObject.AddComponent<GoldParticleTarget>().GoldParticlePrefab = Scenes.Add<ResourceParticle>("GoldParticle", prefabs);
			bars.manaBar.gameObject.AddComponent<ManaParticleTarget>().ManaParticlePrefab = Scenes.Add<ResourceParticle>("ManaParticle", prefabs);
		}

		// The sounds (no clips: nothing is heard) and the rows of the in-game notifications.
		static void AddSoundsAndNotifications(Transform hud, Transform prefabs)
		{
			Scenes.Add<SoundManager>("SoundManager");
			NotificationRow row = Scenes.Add<NotificationRow>("NotificationRow", prefabs);
			row.Content = Scenes.Add<Text>("Content", row.transform);
			row.Content.gameObject.AddComponent<LayoutElement>();
			Scenes.Add<Notifications>("Notifications", hud).NotificationRowPrefab = row;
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

		// The sub-menu of a built lot, which the village's selection of a lot opens. Its panel and
		// buttons are hidden until a lot is chosen.
		static void AddSubMenu(Village village)
		{
			SubMenuController subMenu = Scenes.Add<SubMenuController>("SubMenu");
			subMenu.subMenuObject = new GameObject("Panel");
			subMenu.subMenuObject.transform.SetParent(subMenu.transform, false);
			subMenu.buildingButton = Scenes.Add<Button>("BuildingButton", subMenu.subMenuObject.transform);
			subMenu.infoButton = Scenes.Add<Button>("InfoButton", subMenu.subMenuObject.transform);
			subMenu.upgradeButton = Scenes.Add<Button>("UpgradeButton", subMenu.subMenuObject.transform);
			subMenu.collectButton = Scenes.Add<Button>("CollectButton", subMenu.subMenuObject.transform);
			subMenu.finishButton = Scenes.Add<Button>("FinishButton", subMenu.subMenuObject.transform);
			subMenu.subMenuObject.SetActive(false);
			subMenu.stadiumBuildingTextId = "000.text.stadium.name";
			subMenu.goldBuildingTextId = "000.text.gold.mine.name";
			subMenu.manaBuildingTextId = "000.text.mana.extractor.name";
			subMenu.TrainingBuildingId = "000.text.train.circus.name";
			subMenu.HeroesBuildingId = "000.text.heroes.quarry.name";
			subMenu.levelTextId = "000.text.level";

			village.OnInitialized = new UnityEngine.Events.UnityEvent();
			village.OnInitialized.AddListener(subMenu.Init);
			village.OnBuildingLotSelected.AddListener(subMenu.OnBuildingLotSelected);
		}

		// The dialogs that show once Cache and Configuration are ready: the registered ones, the
		// failed battle and offline attacks, and the promo or push page. They start before the HUD,
		// so that the league check has answered when the HUD shows its first menu to the tutorial.
		static void AddDialogs(Transform prefabs)
		{
			Scenes.Add<HudEventManager>("HudEventManager");
			DefaultDialogManager dialogs = Scenes.Add<DefaultDialogManager>("Dialogs");
			AddDialogPanel(dialogs);
			DialogsRegister register = Scenes.Add<DialogsRegister>("DialogsRegister");
			AddBuildingDialogs(register);
			AddFighterDialogs(register);
			BattleDialogsManager battleDialogs = Scenes.Add<BattleDialogsManager>("BattleDialogs");
			AddBattleDialogs(battleDialogs, prefabs);
			NotificationsDialogManager notificationDialogs = Scenes.Add<NotificationsDialogManager>("NotificationDialogs");
			notificationDialogs.notifDialog = WebPageDialogPrefab(prefabs);

			AfterConfigCache ready = Scenes.Add<AfterConfigCache>("AfterConfigCache");
			ready.OnConfigCacheReady.AddListener(register.RegisterAllDialogs);
			ready.OnConfigCacheReady.AddListener(battleDialogs.OnConfigCacheReady);
			ready.OnConfigCacheReady.AddListener(notificationDialogs.OnConfigCacheReady);
		}

		// The modal panel: its window, its title and close button, and its panels with their texts:
		// the info of three bars, the centred text, the cost, the payment with its button, three buttons
		// with a background and a label each, the upgrade of three bars with its duration and its pay
		// button, the stadium's upgrade panel of the buildings it unlocks, and the panel of an icon and
		// a text.
		static void AddDialogPanel(DefaultDialogManager dialogs)
		{
			dialogs.modalPanelObject = new GameObject("ModalPanel");
			Transform modal = dialogs.modalPanelObject.transform;
			modal.SetParent(dialogs.transform, false);
			new GameObject("Window").transform.SetParent(modal, false);
			dialogs.titleText = Scenes.Add<Text>("Title", modal);
			dialogs.closeButton = Scenes.Add<Button>("CloseButton", modal).gameObject;

			dialogs.infoPanel = Scenes.Add<RectTransform>("InfoPanel", modal).gameObject;
			Transform info = dialogs.infoPanel.transform;
			dialogs.slider1 = AddBar("Slider1", info);
			dialogs.slider1TitleText = Scenes.Add<Text>("Slider1Title", info);
			dialogs.slider1ContentText = Scenes.Add<Text>("Slider1Content", info);
			dialogs.slider2 = AddBar("Slider2", info);
			dialogs.slider2TitleText = Scenes.Add<Text>("Slider2Title", info);
			dialogs.slider2ContentText = Scenes.Add<Text>("Slider2Content", info);
			dialogs.slider3 = AddBar("Slider3", info);
			dialogs.slider3TitleText = Scenes.Add<Text>("Slider3Title", info);
			dialogs.slider3ContentText = Scenes.Add<Text>("Slider3Content", info);
			dialogs.centeredTextPanel = Scenes.Add<RectTransform>("CenteredTextPanel", modal).gameObject;
			dialogs.CenteredText = Scenes.Add<Text>("Text", dialogs.centeredTextPanel.transform);
			dialogs.costPanel = Scenes.Add<RectTransform>("CostPanel", modal).gameObject;
			dialogs.costText = Scenes.Add<Text>("Text", dialogs.costPanel.transform);

			dialogs.paymentPanel = Scenes.Add<RectTransform>("PaymentPanel", modal).gameObject;
			Transform payment = dialogs.paymentPanel.transform;
			dialogs.needText = Scenes.Add<Text>("Need", payment);
			dialogs.quantityText = Scenes.Add<Text>("Quantity", payment);
			dialogs.buyText = Scenes.Add<Text>("Buy", payment);
			dialogs.paymentButton = Scenes.Add<Button>("PaymentButton", payment);
			dialogs.paymentText = Scenes.Add<Text>("Text", dialogs.paymentButton.transform);

			dialogs.buttonsPanel = Scenes.Add<RectTransform>("ButtonsPanel", modal).gameObject;
			dialogs.button1 = Scenes.Add<Image>("Button1", dialogs.buttonsPanel.transform).gameObject.AddComponent<Button>();
			dialogs.button1Text = Scenes.Add<Text>("Text", dialogs.button1.transform);
			dialogs.button2 = Scenes.Add<Image>("Button2", dialogs.buttonsPanel.transform).gameObject.AddComponent<Button>();
			dialogs.button2Text = Scenes.Add<Text>("Text", dialogs.button2.transform);
			dialogs.button3 = Scenes.Add<Image>("Button3", dialogs.buttonsPanel.transform).gameObject.AddComponent<Button>();
			dialogs.button3Text = Scenes.Add<Text>("Text", dialogs.button3.transform);

			dialogs.upgradePanel = Scenes.Add<RectTransform>("UpgradePanel", modal).gameObject;
			Transform upgrade = dialogs.upgradePanel.transform;
			dialogs.SubTitle = Scenes.Add<Text>("SubTitle", upgrade);
			dialogs.bar1 = Scenes.Add<RectTransform>("Bar1", upgrade).gameObject;
			dialogs.headerUpgrade1 = Scenes.Add<Text>("Header", dialogs.bar1.transform);
			dialogs.contentUpgrade1 = Scenes.Add<Text>("Content", dialogs.bar1.transform);
			dialogs.bar2 = Scenes.Add<RectTransform>("Bar2", upgrade).gameObject;
			dialogs.headerUpgrade2 = Scenes.Add<Text>("Header", dialogs.bar2.transform);
			dialogs.contentUpgrade2 = Scenes.Add<Text>("Content", dialogs.bar2.transform);
			dialogs.bar3 = Scenes.Add<RectTransform>("Bar3", upgrade).gameObject;
			dialogs.headerUpgrade3 = Scenes.Add<Text>("Header", dialogs.bar3.transform);
			dialogs.contentUpgrade3 = Scenes.Add<Text>("Content", dialogs.bar3.transform);
			dialogs.AdditionalTextContainer = Scenes.Add<RectTransform>("AdditionalText", upgrade).gameObject;
			dialogs.AdditionalText = Scenes.Add<Text>("Text", dialogs.AdditionalTextContainer.transform);
			dialogs.durationPayPanel = Scenes.Add<RectTransform>("DurationPayPanel", modal).gameObject;
			dialogs.durationPanel = Scenes.Add<RectTransform>("DurationPanel", dialogs.durationPayPanel.transform).gameObject;
			dialogs.durationTitleText = Scenes.Add<Text>("Title", dialogs.durationPanel.transform);
			dialogs.durationContentText = Scenes.Add<Text>("Content", dialogs.durationPanel.transform);
			dialogs.payUpgradeButton = Scenes.Add<Button>("PayButton", dialogs.durationPayPanel.transform);
			dialogs.payUpgradeQuantity = Scenes.Add<Text>("Text", dialogs.payUpgradeButton.transform);

			dialogs.stadiumUpgradePanel = Scenes.Add<UpgradeNewBuildings>("StadiumUpgradePanel", modal).gameObject;
			dialogs.IconAndText = Scenes.Add<IconAndTextPanel>("IconAndText", modal);
			dialogs.modalPanelObject.SetActive(false);
		}

		// The info dialog of each building, and the dialogs of a collection that the stadium stops:
		// while it is being built (052) and when its store is full (051).
		static void AddBuildingDialogs(DialogsRegister register)
		{
			foreach (BuildingType type in new[] { BuildingType.Stadium, BuildingType.GoldMine, BuildingType.ManaExtractor, BuildingType.TrainCircus, BuildingType.HeroesQuarry })
			{
				InfoDialogBuilder info = register.gameObject.AddComponent<InfoDialogBuilder>();
				info.dialogId = Dialogs.DialogId.Dialog_024;
				info.buildingType = type;
				info.titleTextId = "038.text.title";
				info.showCloseButton = true;
				info.showSlider1 = info.showSlider2 = info.showSlider3 = true;
				info.button1TextId = Localisation.ACCEPT;
			}
			foreach (Dialogs.DialogId id in new[] { Dialogs.DialogId.Dialog_051, Dialogs.DialogId.Dialog_052 })
			{
				SimpleDialogBuilder dialog = register.gameObject.AddComponent<SimpleDialogBuilder>();
				dialog.dialogId = id;
				dialog.titleTextId = id.ToString().Substring(7) + ".text.title";
				dialog.panelTextId = id.ToString().Substring(7) + ".text.content";
				dialog.showCloseButton = true;
				dialog.button1TextId = Localisation.ACCEPT;
			}
		}

		#region Battle dialogs, shop and settings

		// The HUD's buttons of the battle dialogs: the user panel's leagues button opens the ranking,
		// and the battle log's button the log.
		static void AddBattleButtons(HudController hud)
		{
			hud.userPanel.LeaguesButton = EventButton("LeaguesButton", hud.userPanel.transform, UIEvents.HudEvents.UserClickOnRanking);
			EventButton("BattleLogButton", hud.transform, UIEvents.HudEvents.UserClickOnBattleLog);
		}

		// The battle dialogs, copies of these prefabs: the ranking, the battle log, the offline
		// attacks, the failed battle and the league change, each with the button that closes it. A
		// row of the ranking or of a log chooses the opponent of the next fight.
		static void AddBattleDialogs(BattleDialogsManager manager, Transform prefabs)
		{
			SlotBattle battleRow = BattleRowPrefab(prefabs);

			RankingController ranking = Scenes.Add<RankingController>("RankingDialog", prefabs);
			ranking.RankingSlotPrefab = RankingRowPrefab(prefabs);
			EventButton("CloseButton", ranking.transform, UIEvents.HudEvents.UserClickOnRanking);
			manager.battleRankingDialog = ranking.gameObject;

			BattleLogController log = Scenes.Add<BattleLogController>("BattleLogDialog", prefabs);
			log.message = battleRow.gameObject;
			EventButton("CloseButton", log.transform, UIEvents.HudEvents.UserClickOnBattleLog);
			manager.battleLogDialog = log.gameObject;

			BattleOfflineAttacksLogController offline = Scenes.Add<BattleOfflineAttacksLogController>("OfflineAttacksDialog", prefabs);
			offline.message = battleRow.gameObject;
			offline.button = Scenes.Add<Text>("Text", EventButton("AcceptButton", offline.transform, UIEvents.HudEvents.UserClickOnOfflineAttacks).transform);
			manager.battleOfflineAttacksDialog = offline.gameObject;

			ErrorBattleDialogController failed = Scenes.Add<ErrorBattleDialogController>("FailedBattleDialog", prefabs);
			failed.OpponentAvatar = Scenes.Add<AvatarController>("OpponentAvatar", failed.transform);
			Scenes.Add<Button>("AcceptButton", failed.transform).onClick.AddListener(failed.AcceptClicked);
			manager.battleErrorDialog = failed;

			manager.rankingChangeDialog = Scenes.Add<RankingChangeController>("LeagueChangeDialog", prefabs).gameObject;
		}

		static SlotRanking RankingRowPrefab(Transform prefabs)
		{
			SlotRanking row = Scenes.Add<SlotRanking>("RankingRow", prefabs);
			row.Avatar = Scenes.Add<AvatarController>("Avatar", row.transform);
			row.userToggle = Scenes.Add<Toggle>("Toggle", row.transform);
			row.combatState = new GameObject("CombatState");
			row.combatState.transform.SetParent(row.transform, false);
			Scenes.Add<Button>("FightButton", row.combatState.transform).onClick.AddListener(row.OnButtonFight);
			return row;
		}

		static SlotBattle BattleRowPrefab(Transform prefabs)
		{
			SlotBattle row = Scenes.Add<SlotBattle>("BattleRow", prefabs);
			row.userToggle = Scenes.Add<Toggle>("Toggle", row.transform);
			row.combatState = new GameObject("CombatState");
			row.combatState.transform.SetParent(row.transform, false);
			Scenes.Add<Button>("FightButton", row.combatState.transform).onClick.AddListener(row.OnButtonFight);
			return row;
		}

		/// <summary>
		/// The dialog of a web page: the device's web view over a panel, with its buttons and
		/// checkbox (the scene wiring's, but for the continue button's label on it), and the button
		/// that closes it.
		/// </summary>
		public static GameObject WebPageDialogPrefab(Transform prefabs)
		{
			NotificationsController dialog = Scenes.Add<NotificationsController>("WebPageDialog", prefabs);
			dialog.acceptButton = Scenes.Add<Button>("AcceptButton", dialog.transform);
			dialog.acceptButtonText = Scenes.Add<Text>("Text", dialog.acceptButton.transform);
			EventButton("CloseButton", dialog.transform, UIEvents.HudEvents.UserCloseInterstitial);
			return dialog.gameObject;
		}

		// A button that raises a HUD event, through its ButtonController.
		static Button EventButton(string name, Transform parent, UIEvents.HudEvents hudEvent)
		{
			Button button = Scenes.Add<Button>(name, parent);
			ButtonController controller = button.gameObject.AddComponent<ButtonController>();
			controller.hudEvent = hudEvent;
			button.onClick.AddListener(controller.OnButtonClick);
			return button;
		}

		// The shields shop, which the shields bar's button opens: a slot a bundle, whose button buys
		// it. The store starts once the cache is ready.
		static void AddShieldsShop(HudController hud, Transform prefabs)
		{
			ShieldsShopMenu shop = Scenes.Add<ShieldsShopMenu>("ShieldsShopMenu", hud.transform);
			shop.StoreBundleSlotPrefab = Scenes.Add<StoreBundleSlot>("BundleSlot", prefabs);
			shop.StoreBundleSlotPrefab.Button = Scenes.Add<Button>("Button", shop.StoreBundleSlotPrefab.transform);
			shop.StoreBundleSlotPrefab.Button.onClick.AddListener(shop.StoreBundleSlotPrefab.OnTouched);
			shop.LoadingPanel = Scenes.Add<LoadingPanel>("LoadingPanel", shop.transform);
			hud.menus.Add(shop);

			hud.resourceBarsPanel.addShieldsButton = Scenes.Add<Button>("AddShieldsButton", hud.resourceBarsPanel.transform);
			hud.resourceBarsPanel.addShieldsButton.onClick.AddListener(hud.resourceBarsPanel.OpenShopMenu);

			IAPManager store = Scenes.Add<IAPManager>("IAPManager");
			Scenes.Add<AfterConfigCache>("StoreStart").OnConfigCacheReady.AddListener(store.Initialize);
		}

		// The settings menu, which the user panel's button opens: the name, the language flags, the
		// audio and notifications toggles, and the avatar, Facebook and (debug) delete buttons.
		static void AddSettingsMenu(HudController hud, Transform prefabs)
		{
			UserSettingsMenu settings = Scenes.Add<UserSettingsMenu>("SettingsMenu", hud.transform);
			settings.languageTogglePrefab = Scenes.Add<Toggle>("LanguageToggle", prefabs).gameObject.AddComponent<LanguageToggle>();
			settings.languageTogglePrefab.LanguageLabel = Scenes.Add<Text>("Label", settings.languageTogglePrefab.transform);
			Scenes.Add<Button>("AvatarButton", settings.transform).onClick.AddListener(settings.ChangeAvatar);
			Scenes.Add<Button>("FacebookButton", settings.transform).onClick.AddListener(settings.LinkToFacebook);
			Scenes.Add<Button>("DeleteUserButton", settings.transform).onClick.AddListener(settings.RemoveUser);
			hud.menus.Add(settings);

			hud.userPanel.SettingsButton = Scenes.Add<Button>("SettingsButton", hud.userPanel.transform);
			hud.userPanel.SettingsButton.onClick.AddListener(hud.userPanel.OpenSettingsMenu);
			AvatarController avatar = Scenes.Add<AvatarController>("Avatar", hud.userPanel.transform);
			avatar.IsUserAvatar = true;
			hud.userPanel.userAvatar = avatar.GetComponent<RawImage>();
			Scenes.Add<AfterConfigCache>("AvatarStart").OnConfigCacheReady.AddListener(avatar.Init);

			// The user's own data, where the city is renamed, shown once the cache is ready
			UserGUIController userGUI = Scenes.Add<UserGUIController>("UserGUI", hud.transform);
			Scenes.Add<AfterConfigCache>("UserGUIStart").OnConfigCacheReady.AddListener(userGUI.OnCacheInitialized);
		}

		#endregion

		#region Constructors, fighters, heroes and missions

		// The team's fighters, a training card each: eleven in the formation, the rest in reserve
		static readonly int TEAM = 15;
		static readonly int FIELD = 11;
		static readonly int BENCH = 4;
		static readonly float BENCH_SPACING = 200f;
		static readonly float BENCH_Y = -800f;

		// The workers bar's button buys a constructor, and the missions button (with the count of the
		// rewards to claim) opens the missions. The stadium, training, heroes quarry and missions menus.
		static void AddFighterMenus(HudController hud, VillageMenu villageMenu, Transform prefabs)
		{
			villageMenu.workersBar.gameObject.AddComponent<Button>().onClick.AddListener(villageMenu.BuyConstructors);
			Button missions = EventButton("MissionsButton", villageMenu.transform, UIEvents.HudEvents.UserClickOnMissions);
			villageMenu.UnclaimedMissionsHint = Scenes.Add<Text>("UnclaimedMissionsHint", missions.transform).rectTransform;

			FighterVisualData visuals = Scenes.FighterVisuals();
			HealthSlot healthSlot = Scenes.Add<HealthSlot>("HealthSlot", prefabs);
			Toggle page = Scenes.Add<Toggle>("Page", prefabs);
			hud.menus.Add(AddStadiumMenu(hud.transform, prefabs, visuals, healthSlot));
			hud.menus.Add(AddTrainingMenu(hud.transform, visuals, healthSlot));
			hud.menus.Add(AddHeroesQuarryMenu(hud.transform, prefabs, visuals, healthSlot));
			hud.menus.Add(AddHeroesScrollMenu(hud.transform, prefabs, visuals, page));
			hud.menus.Add(AddFighterExchangeMenu(hud.transform, prefabs, visuals, page));
			hud.menus.Add(AddMissionsMenu(hud, prefabs));
		}

		// A fighter's health: a slot a point.
		static FighterHealth AddFighterHealth(Transform parent, HealthSlot healthSlot)
		{
			FighterHealth health = Scenes.Add<FighterHealth>("Health", parent);
			health.HealthSlotPrefab = healthSlot;
			return health;
		}

		// The pages of a scroll, the content's children, and their toggles.
		static HorizontalScrollSnap AddScroll(Transform menu)
		{
			HorizontalScrollSnap scroll = Scenes.Add<HorizontalScrollSnap>("Scroll", menu);
			scroll.GetComponent<ScrollRect>().content = Scenes.Add<RectTransform>("Content", scroll.transform);
			scroll.Pagination = new GameObject("Pagination");
			scroll.Pagination.transform.SetParent(scroll.transform, false);
			return scroll;
		}

		// The stadium, on its own canvas: the field's slots, which the formation places, the bench's
		// slots, the formation toggles, and a card a fighter, which is dragged from slot to slot.
		static StadiumMenu AddStadiumMenu(Transform hud, Transform prefabs, FighterVisualData visuals, HealthSlot healthSlot)
		{
			StadiumMenu menu = Scenes.Add<StadiumMenu>("StadiumMenu", hud);
			menu.gameObject.AddComponent<Canvas>();
			menu.FieldSlotsContainer = Scenes.Add<RectTransform>("Field", menu.transform);
			menu.FieldSlots = SoldierSlots(menu.FieldSlotsContainer, FIELD, true);
			menu.BackupSlots = SoldierSlots(Scenes.Add<RectTransform>("Bench", menu.transform), BENCH, false);
			for (int i = 0; i < BENCH; i++)
			{
				menu.BackupSlots[i].transform.localPosition = new Vector3((i - (BENCH - 1) / 2f) * BENCH_SPACING, BENCH_Y, 0f);
			}
			menu.FormationDefinitions = new List<FormationDefinition>
			{
				FormationPlaces(menu.transform, Formation.Defensive, 4, 4, 2),
				FormationPlaces(menu.transform, Formation.Neutral, 4, 3, 3),
				FormationPlaces(menu.transform, Formation.Offensive, 3, 5, 2)
			};
			menu.FormationController = FormationToggles(menu.transform);

			StadiumFighter card = Scenes.Add<Image>("StadiumFighter", prefabs).gameObject.AddComponent<StadiumFighter>();
			DraggableSoldier soldier = card.gameObject.AddComponent<DraggableSoldier>();
			EventTrigger trigger = card.gameObject.AddComponent<EventTrigger>();
			TriggerEntry(trigger, EventTriggerType.BeginDrag, soldier.BeginDrag);
			TriggerEntry(trigger, EventTriggerType.Drag, soldier.Drag);
			TriggerEntry(trigger, EventTriggerType.EndDrag, soldier.EndDrag);
			TriggerEntry(trigger, EventTriggerType.PointerClick, soldier.Click);
			card.FighterVisualData = visuals;
			card.FighterHealth = AddFighterHealth(card.transform, healthSlot);
			menu.StadiumFighterPrefab = card;
			return menu;
		}

		// An entry of an event trigger: a persistent call of a method on one of its events.
		static void TriggerEntry(EventTrigger trigger, EventTriggerType type, UnityEngine.Events.UnityAction call)
		{
			EventTrigger.Entry entry = new EventTrigger.Entry { eventID = type };
			UnityEditor.Events.UnityEventTools.AddVoidPersistentListener(entry.callback, call);
			trigger.triggers.Add(entry);
		}

		static DraggableSoldierSlot[] SoldierSlots(Transform parent, int count, bool linedUp)
		{
			DraggableSoldierSlot[] slots = new DraggableSoldierSlot[count];
			for (int i = 0; i < count; i++)
			{
				slots[i] = Scenes.Add<DraggableSoldierSlot>((linedUp ? "Field slot " : "Bench slot ") + i, parent);
				slots[i].position = i;
				slots[i].linedUp = linedUp;
				slots[i].gameObject.AddComponent<LayoutElement>().minWidth = 100f;
			}
			return slots;
		}

		// The goalkeeper, then the lines from defence to attack, in world units from the camera.
		static FormationDefinition FormationPlaces(Transform menu, Formation formation, params int[] lines)
		{
			FormationDefinition definition = Scenes.Add<FormationDefinition>(Team.FormationToString(formation), menu);
			definition.formation = formation;
			List<Vector3> positions = new List<Vector3> { new Vector3(0f, -4f, 0f) };
			for (int line = 0; line < lines.Length; line++)
			{
				for (int i = 0; i < lines[line]; i++)
				{
					positions.Add(new Vector3((i - (lines[line] - 1) / 2f) * 1.5f, line * 2f - 2f, 0f));
				}
			}
			definition.positions = positions.ToArray();
			return definition;
		}

		// A toggle a formation, one on at a time.
		static FormationController FormationToggles(Transform menu)
		{
			FormationController controller = Scenes.Add<FormationController>("FormationToggles", menu);
			ToggleGroup group = controller.gameObject.AddComponent<ToggleGroup>();
			controller.FormationToggles = new List<FormationToggle>();
			foreach (Formation formation in new[] { Formation.Defensive, Formation.Neutral, Formation.Offensive })
			{
				FormationToggle toggle = Scenes.Add<FormationToggle>(Team.FormationToString(formation), controller.transform);
				toggle.Formation = formation;
				toggle.GetComponent<Toggle>().group = group;
				controller.FormationToggles.Add(toggle);
			}
			return controller;
		}

		// The training of a fighter a page: the health zone with its heal button, and a bar an
		// attribute with its train (or finish now) button.
		static TrainingMenu AddTrainingMenu(Transform hud, FighterVisualData visuals, HealthSlot healthSlot)
		{
			TrainingMenu menu = Scenes.Add<TrainingMenu>("TrainingMenu", hud);
			menu.ScrollSnapper = AddScroll(menu.transform);
			menu.TrainingFighterSlots = new TrainingFighterController[TEAM];
			for (int i = 0; i < TEAM; i++)
			{
				TrainingFighterController card = Scenes.Add<TrainingFighterController>("Fighter " + i, menu.ScrollSnapper.GetComponent<ScrollRect>().content);
				card.VisualData = visuals;
				card.HealthController = Scenes.Add<TrainingHealthController>("Health Zone", card.transform);
				card.HealthController.FighterHealth = AddFighterHealth(card.HealthController.transform, healthSlot);
				card.HealthController.HealButton = Scenes.Add<Button>("HealButton", card.HealthController.transform);
				card.HealthController.HealButton.onClick.AddListener(card.HealthController.Heal);
				Transform attributes = Scenes.Add<RectTransform>("Attributes", card.transform);
				card.AttributeBars = new[] { AttributeBar(attributes, global::Attribute.Attack), AttributeBar(attributes, global::Attribute.Defense),
					AttributeBar(attributes, global::Attribute.Speed) };
				menu.TrainingFighterSlots[i] = card;
			}
			return menu;
		}

		static TrainingAttributeBar AttributeBar(Transform attributes, global::Attribute attribute)
		{
			TrainingAttributeBar bar = Scenes.Add<TrainingAttributeBar>(attribute.ToString(), attributes);
			bar.Attribute = attribute;
			bar.TrainButton = Scenes.Add<Button>("TrainButton", bar.transform);
			bar.TrainButton.onClick.AddListener(bar.OnTrainingClick);
			return bar;
		}

		// The heroes quarry's rows, top, middle and bottom tier, of hero cards that a tap selects.
		static HeroesQuarryMenu AddHeroesQuarryMenu(Transform hud, Transform prefabs, FighterVisualData visuals, HealthSlot healthSlot)
		{
			HeroesQuarryMenu menu = Scenes.Add<HeroesQuarryMenu>("HeroesQuarryMenu", hud);
			menu.HeroSlotPrefab = Scenes.Add<HeroSlotController>("HeroSlot", prefabs);
			menu.HeroSlotPrefab.FighterVisualData = visuals;
			menu.HeroSlotPrefab.FighterHealth = AddFighterHealth(menu.HeroSlotPrefab.transform, healthSlot);
			menu.TopContainer = Scenes.Add<HeroesRowController>("Top", menu.transform);
			menu.MiddleContainer = Scenes.Add<HeroesRowController>("Middle", menu.transform);
			menu.BottomContainer = Scenes.Add<HeroesRowController>("Bottom", menu.transform);
			foreach (HeroesRowController row in new[] { menu.TopContainer, menu.MiddleContainer, menu.BottomContainer })
			{
				row.HeroSlotPrefab = menu.HeroSlotPrefab;
			}
			return menu;
		}

		// The heroes to recruit, a card a page with its recruit button.
		static HeroesQuarryScrollMenu AddHeroesScrollMenu(Transform hud, Transform prefabs, FighterVisualData visuals, Toggle page)
		{
			HeroesQuarryScrollMenu menu = Scenes.Add<HeroesQuarryScrollMenu>("HeroesQuarryScrollMenu", hud);
			menu.Scroll = AddScroll(menu.transform);
			menu.PaginationToggle = page;
			menu.HeroSlotPrefab = Scenes.Add<HeroesScrollSlotController>("HeroCard", prefabs);
			menu.HeroSlotPrefab.FighterVisualData = visuals;
			menu.HeroSlotPrefab.RecruitButton = Scenes.Add<Button>("RecruitButton", menu.HeroSlotPrefab.transform);
			menu.HeroSlotPrefab.RecruitButton.onClick.AddListener(menu.HeroSlotPrefab.Recruit);
			return menu;
		}

		// The fighters to give for the hero, a card a page with its button.
		static HeroFighterExchangeScrollMenu AddFighterExchangeMenu(Transform hud, Transform prefabs, FighterVisualData visuals, Toggle page)
		{
			HeroFighterExchangeScrollMenu menu = Scenes.Add<HeroFighterExchangeScrollMenu>("HeroFighterExchangeScrollMenu", hud);
			menu.Scroll = AddScroll(menu.transform);
			menu.PaginationToggle = page;
			menu.FighterSlotPrefab = Scenes.Add<FighterExchangeSlotController>("FighterCard", prefabs);
			menu.FighterSlotPrefab.FighterVisualData = visuals;
			menu.FighterSlotPrefab.SellButton = Scenes.Add<Button>("SellButton", menu.FighterSlotPrefab.transform);
			menu.FighterSlotPrefab.SellButton.onClick.AddListener(menu.FighterSlotPrefab.Sell);
			return menu;
		}

		// The missions, a row each with its progress or its claim button; a claimed reward of shields
		// flies to the shields bar.
		static MissionsMenu AddMissionsMenu(HudController hud, Transform prefabs)
		{
			MissionsMenu menu = Scenes.Add<MissionsMenu>("MissionsMenu", hud.transform);
			ScrollRect scroll = Scenes.Add<ScrollRect>("Scroll", menu.transform);
			scroll.content = Scenes.Add<RectTransform>("Rows", scroll.transform);
			menu.rowContent = scroll.content.gameObject;
			menu.LoadingPanel = Scenes.Add<LoadingPanel>("LoadingPanel", menu.transform);

			MissionsRow row = Scenes.Add<MissionsRow>("MissionRow", prefabs);
			row.StateBarController = AddBar("StateBar", row.transform);
			row.StateBarController.barValueAsInnerText = false;
			row.MissionCompletedContainer = Scenes.Add<RectTransform>("Completed", row.transform);
			row.MissionCompletedContainer.gameObject.SetActive(false);
			menu.missionRowPrefab = row.gameObject;

			ShieldsParticleTarget shields = hud.resourceBarsPanel.coinsBar.gameObject.AddComponent<ShieldsParticleTarget>();
			shields.ShieldsParticlePrefab = Scenes.Add<ResourceParticle>("ShieldsParticle", prefabs);
			return menu;
		}

		// The fighters' dialogs: no more constructors (071), the stadium's training cap (044), no
		// training circus (047), and the choice of the fighter to give for a hero (083).
		static void AddFighterDialogs(DialogsRegister register)
		{
			foreach (Dialogs.DialogId id in new[] { Dialogs.DialogId.Dialog_071, Dialogs.DialogId.Dialog_044, Dialogs.DialogId.Dialog_047, Dialogs.DialogId.Dialog_083 })
			{
				SimpleDialogBuilder dialog = register.gameObject.AddComponent<SimpleDialogBuilder>();
				dialog.dialogId = id;
				dialog.titleTextId = id.ToString().Substring(7) + ".text.title";
				dialog.panelTextId = id.ToString().Substring(7) + ".text.content";
				dialog.showCloseButton = true;
				dialog.button1TextId = Localisation.ACCEPT;
			}
		}

		#endregion

		#region Tutorial, popup dialogs and links

		// The tutorial's HUD menu, the first to open: it gives way to the village's when the tutorial
		// is done.
		static void AddTutorialMenu(HudController hud)
		{
			TutorialMenu menu = Scenes.Add<TutorialMenu>("TutorialMenu", hud.transform);
			menu.workersBar = AddBar("WorkersBar", menu.transform);
			hud.menus.Add(menu);
		}

		// The coach, whose accept button goes on to the next text, the tutorial and the hints after
		// it, which the village starts once it is laid out.
		static void AddTutorial(Village village)
		{
			TutorialPanel panel = Scenes.Add<TutorialPanel>("TutorialPanel");
			panel.hand = Scenes.Add<FollowObject>("Hand", panel.transform).gameObject;
			Scenes.Add<Animator>("HandAnimation", panel.hand.transform);
			Button accept = Scenes.Add<Button>("AcceptButton", panel.transform);
			accept.onClick.AddListener(panel.OnAcceptButton);
			panel.btnAccept = accept.gameObject;

			Tutorial tutorial = Scenes.Add<Tutorial>("Tutorial");
			TutorialSandbox sandbox = Scenes.Add<TutorialSandbox>("TutorialSandbox");
			village.OnInitialized.AddListener(tutorial.Init);
			village.OnInitialized.AddListener(tutorial.PrepareBuildingLots);
			village.OnInitialized.AddListener(sandbox.CheckTermination);
		}

		// The popup dialogs, copies of the dialog prefab (a header with the title and the close
		// button, a body and a row of buttons), and the tester that opens them with a message, a
		// building's info or its upgrade in the body.
		static void AddPopupDialogs(Transform prefabs)
		{
			Dialog dialog = Scenes.Add<Dialog>("Dialog", prefabs);
			dialog.header = Scenes.Add<RectTransform>("Header", dialog.transform);
			dialog.title = Scenes.Add<Text>("Title", dialog.header);
			dialog.closeButton = Scenes.Add<Button>("CloseButton", dialog.header);
			dialog.closeButton.onClick.AddListener(dialog.Close);
			dialog.bodyContainer = Scenes.Add<RectTransform>("Body", dialog.transform);
			dialog.buttonRow = Scenes.Add<RectTransform>("Buttons", dialog.transform);
			Scenes.Add<PopupDialogCanvas>("PopupDialogs").DialogPrefab = dialog;

			DialogTester tester = Scenes.Add<DialogTester>("DialogTester");
			tester.messageContent = MessagePrefab("MessageContent", prefabs);
			ProgressEntryController progress = ProgressEntryPrefab(prefabs);
			List<BuildingVisualData> buildings = BuildingVisuals();
			List<ResourceVisualData> resources = new List<ResourceVisualData> { ResourceVisual(Resource.Gold), ResourceVisual(Resource.Mana) };

			BuildingInfoContent info = Scenes.Add<BuildingInfoContent>("BuildingInfoContent", prefabs);
			info.resourceVisuals = resources;
			info.progressEntryPrefab = progress;
			info.positiveButton = RichButtonPrefab<RichButton>("OkButton", prefabs);
			info.illustration = Scenes.Add<BuildingIllustrationController>("Illustration", info.transform);
			info.illustration.buildingVisuals = buildings;
			tester.buildingInfoContent = info;

			BuildingUpgradeContent upgrade = Scenes.Add<BuildingUpgradeContent>("BuildingUpgradeContent", prefabs);
			upgrade.resourceVisuals = resources;
			upgrade.messageDialogPrefab = MessagePrefab("Message", prefabs);
			upgrade.progressEntryPrefab = progress;
			upgrade.stadiumUnlockedBuildingsPrefab = Scenes.Add<StadiumUnlockedBuildingsController>("UnlockedBuildings", prefabs);
			upgrade.stadiumUnlockedBuildingsPrefab.slotPrefab = Scenes.Add<UnlockedBuildingSlotController>("UnlockedBuilding", prefabs);
			upgrade.stadiumUnlockedBuildingsPrefab.slotPrefab.buildingVisuals = buildings;
			upgrade.iconButtonPrefab = RichButtonPrefab<IconButton>("CostButton", prefabs);
			upgrade.illustration = Scenes.Add<BuildingIllustrationController>("Illustration", upgrade.transform);
			upgrade.illustration.buildingVisuals = buildings;
			tester.buildingUpgradeContent = upgrade;
		}

		// A bar with its title and icon: the bar's fill, and the fills of more values below it, in a
		// place of their own.
		static ProgressEntryController ProgressEntryPrefab(Transform prefabs)
		{
			ProgressEntryController progress = Scenes.Add<ProgressEntryController>("ProgressEntry", prefabs);
			progress.progressBarController = AddBar("Bar", progress.transform);
			progress.backgroundBarImage = Scenes.Add<Image>("Background", progress.progressBarController.transform);
			progress.foregroundBarImage = Scenes.Add<Image>("Fill", Scenes.Add<RectTransform>("Fills", progress.progressBarController.transform));
			return progress;
		}

		static MessageDialog MessagePrefab(string name, Transform prefabs)
		{
			Text text = Scenes.Add<Text>(name, prefabs);
			text.gameObject.AddComponent<LayoutElement>();
			return text.gameObject.AddComponent<MessageDialog>();
		}

		static T RichButtonPrefab<T>(string name, Transform prefabs) where T : RichButton
		{
			Button button = Scenes.Add<Image>(name, prefabs).gameObject.AddComponent<Button>();
			button.gameObject.AddComponent<EventTrigger>();
			T rich = button.gameObject.AddComponent<T>();
			rich.button = button;
			rich.defaultText = Scenes.Add<Text>("Text", button.transform);
			return rich;
		}

		// Buttons that open a link: the rating page, the news in the web view (in the user's
		// language), and a mail to the support with the device and the language in its subject.
		static void AddLinks()
		{
			Transform links = new GameObject("Links").transform;
			OpenURLOnEvent rate = Scenes.Add<Button>("RateButton", links).gameObject.AddComponent<OpenURLOnEvent>();
			rate.URL = "http://rate.example/";
			rate.GetComponent<Button>().onClick.AddListener(rate.OpenURL);
			OpenWebViewOnEvent news = Scenes.Add<Button>("NewsButton", links).gameObject.AddComponent<OpenWebViewOnEvent>();
			news.Url = "http://news.example/";
			news.GetComponent<Button>().onClick.AddListener(news.OpenWebView);
			SendEmailOnEvent support = Scenes.Add<Button>("SupportButton", links).gameObject.AddComponent<SendEmailOnEvent>();
			support.email = "support@game.example";
			support.subjectLocalizationID = "text.support.subject";
			support.GetComponent<Button>().onClick.AddListener(support.SendEmail);
		}

		#endregion

		// The village menu's attack button and the stadium's combats button raise UserClickOnFight and
		// load the combat scene. The attack button, whose label goes on it.
		static Button AddCombatDoor()
		{
			Combats.SceneLoader combat = Scenes.Add<Combats.SceneLoader>("CombatLoader");
			combat.sceneName = Scenes.Combat;
			Button attack = EventButton("AttackButton", Object.FindObjectOfType<VillageMenu>().transform, UIEvents.HudEvents.UserClickOnFight);
			attack.onClick.AddListener(combat.LoadScene);
			StadiumMenu stadium = Object.FindObjectOfType<StadiumMenu>();
			stadium.CombatsButton = EventButton("CombatsButton", stadium.transform, UIEvents.HudEvents.UserClickOnFight);
			stadium.CombatsButton.onClick.AddListener(combat.LoadScene);
			return attack;
		}

		// The chat, which its button opens (swapping its icon): the controller connects to the chat
		// server whose address the host sets (ChatController.serverip) and shows each message as a
		// copy of its row prefab in the message list; the input field, at the end of an edit, hands
		// its text to the chat and is emptied.
		static void AddChat(Transform prefabs)
		{
			ChatController chat = Scenes.Add<ChatController>("Chat");
			ButtonChatController chatButton = Scenes.Add<ButtonChatController>("ChatButton", chat.transform);
			Scenes.Add<Image>("Icon", chatButton.transform);
			chatButton.closedChatSprite = new Sprite { name = "Chat closed" };
			chatButton.openedChatSprite = new Sprite { name = "Chat opened" };
			Button button = chatButton.gameObject.AddComponent<Button>();
			button.onClick.AddListener(chatButton.OnButtonClick);
			button.onClick.AddListener(chat.Init);

			chat.messagePrefab = Scenes.Add<MessageTextChat>("MessageRow", prefabs);
			chat.messagePrefab.gameObject.AddComponent<LayoutElement>();
			chat.messageList = Scenes.Add<RectTransform>("MessageList", chat.transform);
			InputField input = Scenes.Add<InputField>("InputField", chat.transform);
			input.onEndEdit.AddListener(chat.OnEndEdit);
			input.onEndEdit.AddListener(x => input.text = string.Empty);
		}

		// Labels in the user's language: the attack button's, localised once Configuration and Cache
		// are ready and again on a change of language, and the level's, localised a while after start.
		static void AddLabels(Transform attackButton)
		{
			LocalizeOnLoad attack = Scenes.Add<Text>("AttackLabel", attackButton).gameObject.AddComponent<LocalizeOnLoad>();
			attack.localizationID = "000.text.attack";
			attack.GetComponent<AfterConfigCache>().OnConfigCacheReady.AddListener(attack.TryToInit);
			Scenes.Add<Text>("LevelLabel").gameObject.AddComponent<LocalizationText>().textId = "000.text.level";
		}
	}
}
