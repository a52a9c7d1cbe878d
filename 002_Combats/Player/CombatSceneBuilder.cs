/*
 * The combat scene: its state machine, started once Cache and Configuration are ready; the pitch
 * with the slots of the player's fighters; the dice with their throwers; and the screens of its
 * states (initializing, lobby, roulette, combat, results) with their buttons. The results screen
 * goes back through the loading scene to the village, or plays again. The art is blank; the
 * tutorial's recorded throws are made here.
 */
using System.Collections.Generic;
using Combats;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	/// <summary>
	/// Builds the combat scene's objects in code and wires their references and button listeners.
	/// Build is the only public entry; the private helpers return what later steps need, so the
	/// order of calls in Build matters.
	/// </summary>
	public static class CombatSceneBuilder
	{
		/// <summary>
		/// Copied into GameManager.goldToCharge in Build; nothing else in this class reads it.
		/// </summary>
		static readonly int GOLD_TO_CHARGE = 20;
		/// <summary>
		/// Eleven slots on the pitch and five on the bench; each slot's Position is its index, from
		/// 0 up.
		/// </summary>
		static readonly int FIELD_SLOTS = 11;
		/// <summary>
		/// Bench slots stand one unit apart from x = -4.5, so the five of them reach x = -0.5.
		/// </summary>
		static readonly int RESERVE_SLOTS = 5;
		/// <summary>
		/// Shared by the main and GUI cameras, by the roulette, and as the middle stop of the
		/// combat camera; z = -10 puts the cameras back from the pitch at z = 0.
		/// </summary>
		static readonly Vector3 CAMERA_POSITION = new Vector3(0f, 0f, -10f);
		// The visitor's lines, left to right: defense, midfield, forward (the local side mirrors them)
		static readonly float[] LINES_X = { -4.5f, -1.5f, 2f };
		/// <summary>
		/// The pitch spans y = -2 to 2: formation places are spread inside it, the bench sits 1.5
		/// below its bottom edge, and each side's fighter bounds are 2 × 2 = 4 high.
		/// </summary>
		static readonly float FIELD_HALF_HEIGHT = 2f;
		// The dice roll on the ground (y = 0 and up) before the dice camera, which looks down
		static readonly float DICE_HEIGHT = 1f;
		/// <summary>
		/// Used as both the linear and the angular drag of every die's Rigidbody.
		/// </summary>
		static readonly float DICE_DRAG = 4f;
		// The recorded throws: frames of each, and the faces they show (5 and 6 succeed)
		static readonly int HISTORY_FRAMES = 40;
		/// <summary>
		/// Each array becomes five recorded throws in AddCombat. Counting 5 and 6 as successes, the
		/// player's attack has one (the 5), the opponent's defense one, the opponent's attack two
		/// (the two 6s), and the player's defense none.
		/// </summary>
		static readonly int[] PLAYER_ATTACK_FACES = { 5, 2, 1, 3, 4 };
		static readonly int[] OPPONENT_DEFENSE_FACES = { 1, 5, 2, 3, 4 };
		static readonly int[] OPPONENT_ATTACK_FACES = { 6, 6, 2, 1, 3 };
		static readonly int[] PLAYER_DEFENSE_FACES = { 2, 3, 1, 4, 2 };

		/// <summary>
		/// The cameras come first because the roulette and combat screens keep them. The fighter
		/// prefab, formations and slots come before the play field that holds them. The dice come
		/// before AddCombat reads their skills. AddInitializing comes before AddLobby, which takes
		/// its gold label.
		/// </summary>
		public static void Build()
		{
			// Every template made below, including the fighter, particles, tokens and dice, is
			// created under this transform.
			Transform prefabs = Scenes.PrefabHolder();
			Camera world = AddCamera("Main Camera", CAMERA_POSITION, Quaternion.identity);
			Camera gui = AddCamera("GUI Camera", CAMERA_POSITION, Quaternion.identity);
			Camera dice = AddCamera("Dice Camera", new Vector3(0f, 10f, 0f), Quaternion.Euler(90f, 0f, 0f));
			AddServices(prefabs);
			GameManager manager = Scenes.Add<GameManager>("GameManager");
			manager.goldToCharge = GOLD_TO_CHARGE;
			AddStart(manager);

			// One fighter prefab goes to both the play field and the initializing screen.
			FighterController fighter = FighterPrefab(prefabs);
			FormationDefinition[] formations = AddFormations();
			FighterSlotController[] fieldSlots = AddSlots("FieldSlots", FIELD_SLOTS, true);
			FighterSlotController[] reserveSlots = AddSlots("ReserveSlots", RESERVE_SLOTS, false);
			PlayField field = AddPlayField(fighter, fieldSlots, formations);
			DiceProvider diceProvider = AddDice(prefabs);

			// The returned label is passed straight to AddLobby, so both screens share one Text.
			Text playerGold = AddInitializing(fighter, field, fieldSlots, reserveSlots, formations);
			AddLobby(field, fieldSlots, formations, playerGold);
			AddRoulette(world, diceProvider);
			AddCombat(world, gui, dice, field, diceProvider, prefabs);
			AddResults(gui);
			Scenes.Add<SceneLoadedNotifier>("SceneLoadedNotifier");
		}

		static Camera AddCamera(string name, Vector3 position, Quaternion rotation)
		{
			Camera camera = Scenes.Add<Camera>(name);
			camera.transform.position = position;
			camera.transform.rotation = rotation;
			return camera;
		}

		// The scene's own singletons: sound, particles, notifications, the tutorial's coach.
		static void AddServices(Transform prefabs)
		{
			Scenes.Add<ApplicationFocusManager>("ApplicationFocusManager");
			Scenes.Add<SoundManager>("SoundManager");
			AudioManager audio = Scenes.Add<AudioManager>("AudioManager");
			// One placeholder clip for each SoundClip value, named after that value and one second
			// long.
			audio.clips = System.Array.ConvertAll((AudioManager.SoundClip[])System.Enum.GetValues(typeof(AudioManager.SoundClip)),
				x => new AudioClip { name = x.ToString(), length = 1f });

			ParticleSystemManager particles = Scenes.Add<ParticleSystemManager>("ParticleSystemManager");
			ParticleSystem particle = Scenes.Add<ParticleSystem>("Particle", prefabs);
			particle.gameObject.AddComponent<ParticleSystemAutoDestroy>();
			particles.particleSystems = new List<ParticleSystemElement>();
			// Every CombatParticles name gets an entry, and all entries share the single particle
			// prefab made above.
			foreach (string name in System.Enum.GetNames(typeof(ParticleSystemManager.CombatParticles)))
			{
				particles.particleSystems.Add(new ParticleSystemElement(name, particle));
			}

			Notifications notifications = Scenes.Add<Notifications>("Notifications");
			notifications.NotificationRowPrefab = Scenes.Add<NotificationRow>("NotificationRow", prefabs);
			// The row prefab's Content text is created as its child, with a LayoutElement added on
			// the text's own object.
			notifications.NotificationRowPrefab.Content = Scenes.Add<Text>("Content", notifications.NotificationRowPrefab.transform);
			notifications.NotificationRowPrefab.Content.gameObject.AddComponent<LayoutElement>();

			AddTutorialPanel();
		}

		// The coach: its accept button goes on to the next text.
		static void AddTutorialPanel()
		{
			TutorialPanel panel = Scenes.Add<TutorialPanel>("TutorialPanel");
			panel.hand = Scenes.Add<FollowObject>("Hand", panel.transform).gameObject;
			Scenes.Add<Animator>("HandAnimation", panel.hand.transform);
			Button accept = Scenes.Add<Button>("Accept", panel.transform);
			accept.onClick.AddListener(panel.OnAcceptButton);
			panel.btnAccept = accept.gameObject;
		}

		// Started before the screens start, so that they know whether it is the tutorial.
		static void AddStart(GameManager manager)
		{
			AfterConfigCache ready = Scenes.Add<AfterConfigCache>("AfterConfigCache");
			// TryInitialize is never called directly here; it only runs when AfterConfigCache
			// raises OnConfigCacheReady.
			ready.OnConfigCacheReady.AddListener(manager.TryInitialize);
		}

		#region Fighters and the pitch

		static FighterController FighterPrefab(Transform prefabs)
		{
			FighterController fighter = Scenes.Add<FighterController>("Fighter", prefabs);
			fighter.gameObject.AddComponent<DraggableFighter>();
			fighter.VisualData = Scenes.FighterVisuals();
			fighter.Name = AddTextMesh("Name", fighter.transform);
			fighter.HeroAvatarContainer = new GameObject("HeroAvatar");
			fighter.HeroAvatarContainer.transform.SetParent(fighter.transform, false);
			fighter.HeroHead = Scenes.Add<SpriteRenderer>("HeroHead", fighter.HeroAvatarContainer.transform);
			fighter.HeroTorso = Scenes.Add<SpriteRenderer>("HeroTorso", fighter.HeroAvatarContainer.transform);

			ResourceParticle tokenParticle = Scenes.Add<ResourceParticle>("TokenParticle", prefabs);
			GameObject numberParticle = NumberParticlePrefab(prefabs);
			// The three attribute tokens share the one token particle and the one number particle,
			// which are made once for the fighter rather than once per token.
			fighter.Speed = AttributeToken("Speed", fighter.transform, tokenParticle, numberParticle);
			fighter.Attack = AttributeToken("Attack", fighter.transform, tokenParticle, numberParticle);
			fighter.Defense = AttributeToken("Defense", fighter.transform, tokenParticle, numberParticle);

			fighter.HealthBar = Scenes.Add<CombatsHealthBar>("HealthBar", fighter.transform);
			fighter.HealthBar.CubeWidth = 0.1f;
			fighter.HealthBar.HealthCubePrefab = Scenes.Add<CombatsHealthCube>("HealthCube", prefabs);
			fighter.HealthBar.HealthCubePrefab.gameObject.AddComponent<SpriteRenderer>();
			fighter.HealthBar.HealthCubePrefab.FillImage = Scenes.Add<SpriteRenderer>("Fill", fighter.HealthBar.HealthCubePrefab.transform).transform;
			return fighter;
		}

		static AttributeTokenController AttributeToken(string name, Transform fighter, ResourceParticle tokenParticle, GameObject numberParticle)
		{
			AttributeTokenController token = Scenes.Add<AttributeTokenController>(name, fighter);
			token.TokenParticlePrefab = tokenParticle;
			token.NumberParticlePrefab = numberParticle;
			token.AttributeTag = new GameObject("Tag").transform;
			token.AttributeTag.SetParent(token.transform, false);
			token.AttributeText = AddTextMesh("Value", token.AttributeTag);
			// 0.3 units below the token, in its local space.
			token.LabelHiddenPosition = new Vector3(0f, -0.3f, 0f);
			return token;
		}

		// The "+N" that rises from a token: its text, its shadow and its image.
		static GameObject NumberParticlePrefab(Transform prefabs)
		{
			TextMesh number = AddTextMesh("NumberParticle", prefabs);
			number.gameObject.AddComponent<NumberParticleDestroy>();
			AddTextMesh("Shadow", number.transform);
			Scenes.Add<SpriteRenderer>("Image", number.transform);
			return number.gameObject;
		}

		static TextMesh AddTextMesh(string name, Transform parent)
		{
			TextMesh text = Scenes.Add<TextMesh>(name, parent);
			text.gameObject.AddComponent<MeshRenderer>();
			return text;
		}

		// The visitor's place of each position in each formation: the goalkeeper, then line by line.
		static FormationDefinition[] AddFormations()
		{
			Transform holder = new GameObject("Formations").transform;
			Formation[] formations = { Formation.Defensive, Formation.Neutral, Formation.Offensive };
			FormationDefinition[] definitions = new FormationDefinition[formations.Length];
			// The order of the formations array sets the index i, so formationFighterQuantity[i]
			// must list the line counts of Defensive, Neutral and Offensive in that order.
			for (int i = 0; i < formations.Length; i++)
			{
				definitions[i] = Scenes.Add<FormationDefinition>(formations[i].ToString(), holder);
				definitions[i].formation = formations[i];
				definitions[i].positions = FormationPositions(Combats.Team.formationFighterQuantity[i]);
			}
			return definitions;
		}

		static Vector3[] FormationPositions(int[] lines)
		{
			// The goalkeeper stands one unit behind the defense line, at (-5.5, 0). For example,
			// with lines {4, 3, 3} the goalkeeper is followed by 3 defenders at x = -4.5, then 3
			// midfielders at -1.5 and 3 forwards at 2, giving 10 places in all, the sum of the
			// counts.
			List<Vector3> positions = new List<Vector3> { new Vector3(LINES_X[0] - 1f, 0f, 0f) };
			for (int line = 0; line < LINES_X.Length; line++)
			{
				// The defense line counts the goalkeeper
				int count = (line == 0) ? lines[line] - 1 : lines[line];
				for (int i = 0; i < count; i++)
				{
					// Spreads count players evenly between the pitch's edges without touching
					// them. With count 3, y = 2 − 4·1/4 = 1, then 0, then −1; with count 1, y = 0.
					float y = FIELD_HALF_HEIGHT - 2f * FIELD_HALF_HEIGHT * (i + 1) / (count + 1);
					positions.Add(new Vector3(LINES_X[line], y, 0f));
				}
			}
			return positions.ToArray();
		}

		static FighterSlotController[] AddSlots(string name, int count, bool linedUp)
		{
			Transform holder = new GameObject(name).transform;
			FighterSlotController[] slots = new FighterSlotController[count];
			for (int i = 0; i < count; i++)
			{
				slots[i] = Scenes.Add<FighterSlotController>("Slot " + i, holder);
				slots[i].Position = i;
				slots[i].LinedUp = linedUp;
				// The bench runs along the bottom of the pitch
				slots[i].transform.position = linedUp ? Vector3.zero : new Vector3(LINES_X[0] + i, -FIELD_HALF_HEIGHT - 1.5f, 0f);
			}
			return slots;
		}

		static PlayField AddPlayField(FighterController fighter, FighterSlotController[] fieldSlots, FormationDefinition[] formations)
		{
			PlayField field = Scenes.Add<PlayField>("PlayField");
			field.FighterPrefab = fighter;
			field.FieldSlots = fieldSlots;
			field.FormationDefinitions = formations;
			// One shade per roulette section, the same count that AddRoulette uses for
			// rouletteGUISections.
			field.SectionShades = new SpriteRenderer[RouletteGUIController.ROULETTE_SECTIONS];
			for (int i = 0; i < field.SectionShades.Length; i++)
			{
				field.SectionShades[i] = Scenes.Add<SpriteRenderer>("SectionShade " + i, field.transform);
			}
			return field;
		}

		#endregion

		#region Dice

		// The regular and the all-success dice of each role, with their faces' skills.
		static DiceProvider AddDice(Transform prefabs)
		{
			// The four dice share these two skill instances: both attack dice map their faces to
			// this one Attack, and both defense dice to this one Defense.
			Combats.Attack attack = Skill<Combats.Attack>("000.text.attack");
			Defense defense = Skill<Defense>("Defense");
			DiceProvider provider = ScriptableObject.CreateInstance<DiceProvider>();
			provider.Dice.Add(Die(DiceContainerController.ATTACK_D6_REGULAR_ID, CombatRole.Attack, attack, 5, prefabs));
			provider.Dice.Add(Die(DiceContainerController.ATTACK_D6_ALL_SUCESS_ID, CombatRole.Attack, attack, 1, prefabs));
			provider.Dice.Add(Die(DiceContainerController.DEFENSE_D6_REGULAR_ID, CombatRole.Defense, defense, 5, prefabs));
			provider.Dice.Add(Die(DiceContainerController.DEFENSE_D6_ALL_SUCESS_ID, CombatRole.Defense, defense, 1, prefabs));
			return provider;
		}

		static T Skill<T>(string nameId) where T : SkillEffect
		{
			T skill = ScriptableObject.CreateInstance<T>();
			// The asset name and the icon sprite's name are both taken from the type name, so they
			// read "Attack", "Defense", "TotalDomination" or "RedCard".
			skill.name = typeof(T).Name;
			skill.NameID = nameId;
			skill.TokenIcon = new Sprite { name = typeof(T).Name };
			return skill;
		}

		// A die whose faces from the lowest successful one up give the skill. It slows down as it
		// rolls, so that it comes to rest.
		static DieController3d Die(string id, CombatRole role, SkillEffect skill, int lowestSuccess, Transform prefabs)
		{
			DieController3d die = Scenes.Add<DieController3d>(id, prefabs);
			die.DieID = id;
			die.Role = role;
			die.Sprite = new Sprite { name = id };
			Rigidbody body = die.gameObject.AddComponent<Rigidbody>();
			body.drag = DICE_DRAG;
			body.angularDrag = DICE_DRAG;
			die.gameObject.AddComponent<BoxCollider>();
			die.gameObject.AddComponent<DiceMaster.Dice>();
			SkillMappingController mapping = die.gameObject.AddComponent<SkillMappingController>();
			mapping.Mapping = ScriptableObject.CreateInstance<DieSkillMapping>();
			// Faces below lowestSuccess get no entry. With 5, the mapping holds only faces 5 and
			// 6; with 1, it holds faces 1 through 6, which makes the all-success die.
			for (int face = lowestSuccess; face <= 6; face++)
			{
				mapping.Mapping.Mapping.Add(new DieSkillMapping.FaceSkill { face = face, effect = skill });
			}
			return die;
		}

		// A side's dice: its container and the thrower that throws them forward from a point along its
		// line, spinning about an axis at random, so that a die turns any face up; its recorded throws
		// replay in the tutorial.
		static DiceContainerController AddDiceContainer(string name, float x, DiceProvider provider, Camera diceCamera, Transform prefabs)
		{
			DiceContainerController container = Scenes.Add<DiceContainerController>(name);
			container.DiceProvider = provider;
			container.diceCamera = diceCamera;
			container.SkillToken = Scenes.Add<CombatToken>("SkillToken", prefabs);
			container.SkillToken.TokenSprite = container.SkillToken.gameObject.AddComponent<SpriteRenderer>();

			DiceThrower thrower = Scenes.Add<DiceThrower>(name + " Thrower", container.transform);
			// Same height and depth as the start of each recorded throw in Throws. x is -4.5 for
			// the visitor and 4.5 for the local side.
			thrower.transform.position = new Vector3(x, DICE_HEIGHT, -2f);
			// Looked up by id, so AddDice must already have filled the provider; only the regular
			// dice are handed to the thrower.
			thrower.attackDie = provider.GetDie(DiceContainerController.ATTACK_D6_REGULAR_ID);
			thrower.defenseDie = provider.GetDie(DiceContainerController.DEFENSE_D6_REGULAR_ID);
			thrower.secondsBetweenThrows = 0.1f;
			DiceMaster.Thrower push = thrower.gameObject.AddComponent<DiceMaster.Thrower>();
			push.direction = Vector3.forward;
			push.randomDirectionOffset = 0.1f;
			push.throwStrength = 8f;
			DiceMaster.Spinner spin = thrower.gameObject.AddComponent<DiceMaster.Spinner>();
			spin.axis = Vector3.right;
			spin.randomAxisOffset = 5f;
			spin.spinTorque = 10f;
			PositionWarper warper = thrower.gameObject.AddComponent<PositionWarper>();
			warper.target = thrower.transform;
			warper.x = true;
			// The warper's two points lie one unit to either side of the thrower along x.
			warper.point = thrower.transform.position + Vector3.left;
			warper.otherPoint = thrower.transform.position + Vector3.right;
			thrower.gameObject.AddComponent<DiceThrowPlayer>();
			container.diceThrower = thrower;
			return container;
		}

		// Recorded throws, one a die: it rolls along and tumbles into place showing the face.
		static List<TransformHistory> Throws(int[] faces)
		{
			List<TransformHistory> throws = new List<TransformHistory>();
			for (int i = 0; i < faces.Length; i++)
			{
				TransformHistory history = ScriptableObject.CreateInstance<TransformHistory>();
				history.LocalPosition = new Vector3[HISTORY_FRAMES];
				history.LocalRotation = new Quaternion[HISTORY_FRAMES];
				// Die i starts at x = 0.6·i − 1.2, so five dice sit at -1.2, -0.6, 0, 0.6 and 1.2.
				// Each moves 2.5 units forward in z.
				Vector3 start = new Vector3(i * 0.6f - 1.2f, DICE_HEIGHT, -2f);
				Vector3 end = start + new Vector3(0f, 0f, 2.5f);
				Vector3 axis;
				float angle = FaceUpAngle(faces[i], out axis);
				for (int frame = 0; frame < HISTORY_FRAMES; frame++)
				{
					// t runs from 1/40 up to exactly 1, so frame 0 already shows the first step
					// and the last frame lands on end with the full turn.
					float t = (frame + 1) / (float)HISTORY_FRAMES;
					history.LocalPosition[frame] = start + (end - start) * t;
					// Two extra whole turns (720°) are added to the face-up angle, so at t = 1 the
					// orientation matches the face-up angle alone. For face 6 the die turns 900°
					// in all, 22.5° per frame.
					history.LocalRotation[frame] = Quaternion.AngleAxis((angle + 720f) * t, axis);
				}
				throws.Add(history);
			}
			return throws;
		}

		// The turn that brings the face up (faces as DiceMaster.Dice numbers them).
		static float FaceUpAngle(int face, out Vector3 axis)
		{
			// Faces 3 and 4 turn about the forward axis; every other face turns about the right
			// axis. Face 1, and any value outside 2 to 6, falls to the default 0°, which leaves
			// the die as it started.
			axis = (face == 3 || face == 4) ? Vector3.forward : Vector3.right;
			switch (face)
			{
				case 2:
					return -90f;
				case 5:
					return 90f;
				case 6:
					return 180f;
				case 3:
					return 90f;
				case 4:
					return -90f;
				default:
					return 0f;
			}
		}

		#endregion

		#region Screens

		// Returns the player's gold label, which the lobby counts down from.
		static Text AddInitializing(FighterController fighter, PlayField field, FighterSlotController[] fieldSlots,
			FighterSlotController[] reserveSlots, FormationDefinition[] formations)
		{
			InitializingGUIController initializing = Scenes.Add<InitializingGUIController>("Initializing");
			initializing.FighterPrefab = fighter;
			initializing.playField = field;
			initializing.FieldSlots = fieldSlots;
			initializing.ReserveSlots = reserveSlots;
			initializing.FormationDefinitions = formations;
			initializing.playerGold = Scenes.Add<Text>("PlayerGold", initializing.transform);
			return initializing.playerGold;
		}

		static void AddLobby(PlayField field, FighterSlotController[] fieldSlots, FormationDefinition[] formations, Text playerGold)
		{
			LobbyGUIController lobby = Scenes.Add<LobbyGUIController>("Lobby");
			lobby.playField = field;
			lobby.FieldSlots = fieldSlots;
			lobby.FormationDefinitions = formations;
			lobby.playerGoldLabel = playerGold;
			lobby.FormationController = Scenes.Add<FormationController>("FormationController", lobby.transform);
			lobby.FormationController.FormationToggles = new List<FormationToggle>();
			foreach (FormationDefinition formation in formations)
			{
				FormationToggle toggle = Scenes.Add<FormationToggle>(formation.formation.ToString(), lobby.FormationController.transform);
				toggle.Formation = formation.formation;
				lobby.FormationController.FormationToggles.Add(toggle);
			}
			lobby.playerController = Scenes.Add<PlayerInfoGUIController>("PlayerInfo", lobby.transform);
			lobby.opponentController = Scenes.Add<PlayerInfoGUIController>("OpponentInfo", lobby.transform);
			lobby.OpponentAvatarController = AddAvatar("OpponentAvatar", lobby.transform);
			lobby.nextButton = Scenes.Add<Button>("NextButton", lobby.transform);
			lobby.nextButton.onClick.AddListener(lobby.OnNextButton);
			lobby.acceptButton = Scenes.Add<Button>("AcceptButton", lobby.transform);
			lobby.acceptButton.onClick.AddListener(lobby.OnAcceptButton);
		}

		static AvatarController AddAvatar(string name, Transform parent)
		{
			AvatarController avatar = Scenes.Add<AvatarController>(name, parent);
			avatar.gameObject.AddComponent<RawImage>();
			avatar.gameObject.AddComponent<CanvasGroup>();
			return avatar;
		}

		static void AddRoulette(Camera world, DiceProvider diceProvider)
		{
			RouletteGUIController roulette = Scenes.Add<RouletteGUIController>("Roulette");
			roulette.WorldCamera = world;
			roulette.DiceProvider = diceProvider;
			roulette.cameraPosition = CAMERA_POSITION;
			roulette.rouletteDuration = 2f;
			roulette.rouletteSpins = 2f;
			roulette.rouletteGUISections = new RouletteSectionController[RouletteGUIController.ROULETTE_SECTIONS];
			for (int i = 0; i < roulette.rouletteGUISections.Length; i++)
			{
				roulette.rouletteGUISections[i] = Scenes.Add<RouletteSectionController>("Section " + i, roulette.transform);
			}
		}

		static void AddCombat(Camera world, Camera gui, Camera diceCamera, PlayField field, DiceProvider diceProvider, Transform prefabs)
		{
			CombatGUIController combat = Scenes.Add<CombatGUIController>("Combat");
			combat.playField = field;
			combat.WorldCamera = world;
			combat.GUICamera = gui;
			// The left and right stops lie 4.5 units either side of the middle, at (-4.5, 0, -10)
			// and (4.5, 0, -10), over the two sides' defense lines.
			combat.cameraLeftPosition = CAMERA_POSITION + new Vector3(LINES_X[0], 0f, 0f);
			combat.cameraMiddlePosition = CAMERA_POSITION;
			combat.cameraRightPosition = CAMERA_POSITION - new Vector3(LINES_X[0], 0f, 0f);
			combat.cameraEasingTime = 0.5f;
			combat.separatorDrawingDuration = 0.3f;
			combat.shakingThreshold = 2f;
			// The SkillManager must exist before AddSkills fills its order lists.
			combat.SkillManager = Scenes.Add<SkillManager>("SkillManager", combat.transform);
			AddSkills(combat, diceProvider);
			AddCombatPanels(combat);

			// Both containers share the same dice provider and dice camera; only their throwers' x
			// differs.
			combat.visitorDiceContainer = AddDiceContainer("VisitorDice", LINES_X[0], diceProvider, diceCamera, prefabs);
			combat.localDiceContainer = AddDiceContainer("LocalDice", -LINES_X[0], diceProvider, diceCamera, prefabs);
			// The DiceThrowPlayer was added in AddDiceContainer, so GetComponent finds it on each
			// side's thrower.
			combat.mVisitorDiceThrower = combat.visitorDiceContainer.diceThrower.GetComponent<DiceThrowPlayer>();
			combat.mLocalDiceThrower = combat.localDiceContainer.diceThrower.GetComponent<DiceThrowPlayer>();
			combat.mPlayerTutorialAttack = Throws(PLAYER_ATTACK_FACES);
			combat.mOpponentTutorialDefense = Throws(OPPONENT_DEFENSE_FACES);
			combat.mOpponentTutorialAttack = Throws(OPPONENT_ATTACK_FACES);
			combat.mPlayerTutorialDefense = Throws(PLAYER_DEFENSE_FACES);

			combat.RollDiceButton = Scenes.Add<RollButtonGUIController>("RollDiceButton", combat.transform);
			Button roll = combat.RollDiceButton.gameObject.AddComponent<Button>();
			roll.onClick.AddListener(combat.OnUserAcceptRoll);
		}

		// The skills the dice give, each side's skill bar, and the order the skills resolve in.
		static void AddSkills(CombatGUIController combat, DiceProvider diceProvider)
		{
			// GetSkill(6) gives the skill mapped to face 6 of each regular die, which is the
			// Attack or Defense instance made in AddDice, since faces 5 and 6 map to it.
			SkillEffect attack = diceProvider.GetDie(DiceContainerController.ATTACK_D6_REGULAR_ID).GetComponent<SkillMappingController>().Mapping.GetSkill(6);
			SkillEffect defense = diceProvider.GetDie(DiceContainerController.DEFENSE_D6_REGULAR_ID).GetComponent<SkillMappingController>().Mapping.GetSkill(6);
			SkillEffect domination = Skill<TotalDomination>("TotalDomination");
			SkillEffect redCard = Skill<RedCard>("RedCard");
			combat.DiceProvider = diceProvider;
			combat.SkillProvider = ScriptableObject.CreateInstance<SkillProvider>();
			// The provider lists the plain attack first, while the manager's order puts
			// TotalDomination and RedCard ahead of it. Defense has a single skill on both lists.
			combat.SkillProvider.AttackSkills = new List<SkillEffect> { attack, domination, redCard };
			combat.SkillProvider.DefenseSkills = new List<SkillEffect> { defense };
			combat.SkillManager.AttackSkillOrder = new List<SkillEffect> { domination, redCard, attack };
			combat.SkillManager.DefenseSkillOrder = new List<SkillEffect> { defense };
			combat.VisitorSkillBar = Scenes.Add<SkillBarController>("VisitorSkillBar", combat.transform);
			combat.LocalSkillBar = Scenes.Add<SkillBarController>("LocalSkillBar", combat.transform);
		}

		// The speed counter, the dice bars, the score, the roles, the highlighted skill, the avatars,
		// and where each side's fighters line up to fight.
		static void AddCombatPanels(CombatGUIController combat)
		{
			combat.speedPanelController = Scenes.Add<SpeedCounterGUIController>("SpeedPanel", combat.transform);
			combat.speedPanelController.gameObject.AddComponent<CanvasGroup>();
			combat.speedPanelController.scalingTime = 0.5f;
			combat.speedPanelController.displacementTime = 0.3f;
			combat.speedPanelController.resolutionTweeningTime = 0.5f;
			combat.visitorDiceBar = Scenes.Add<DiceBarGUIController>("VisitorDiceBar", combat.transform);
			combat.localDiceBar = Scenes.Add<DiceBarGUIController>("LocalDiceBar", combat.transform);
			combat.ScorePanel = Scenes.Add<GoalDisplayGUIController>("Score", combat.transform);
			// Both fields point at the same GoalDisplayGUIController.
			combat.mGoalDisplayController = combat.ScorePanel;
			combat.mCombatRoleDisplayController = Scenes.Add<CombatRoleDisplayGUIController>("Roles", combat.transform);
			combat.HighlightSkill = Scenes.Add<HighlightSkillController>("HighlightSkill", combat.transform);
			combat.PlayerAvatar = AddAvatar("PlayerAvatar", combat.transform);
			combat.OpponentAvatar = AddAvatar("OpponentAvatar", combat.transform);
			// Each side's area is 3 wide and 4 high, centred at x = -2.5 for the player and at 2.5
			// for the opponent.
			combat.playerFightersBoundsContainer = FightersBounds("PlayerFighters", -2.5f, combat.transform);
			combat.opponentFightersBoundsContainer = FightersBounds("OpponentFighters", 2.5f, combat.transform);
		}

		static RectTransform FightersBounds(string name, float x, Transform parent)
		{
			RectTransform bounds = (RectTransform)new GameObject(name).transform;
			bounds.SetParent(parent, false);
			bounds.position = new Vector3(x, 0f, 0f);
			bounds.sizeDelta = new Vector2(3f, 2f * FIELD_HALF_HEIGHT);
			return bounds;
		}

		// Its buttons: back to the village (through the loading scene) and combat again.
		static void AddResults(Camera gui)
		{
			ResultsGUIController results = Scenes.Add<ResultsGUIController>("Results");
			// Going back to the village loads the initial loading scene rather than the village
			// itself; play again reloads this combat scene.
			results.sceneToLoadOnReturnToVillage = Scenes.InitialLoading;
			results.sceneToLoadOnPlayAgain = Scenes.Combat;
			results.GUICamera = gui;
			results.OpponentAvatar = AddAvatar("OpponentAvatar", results.transform);
			results.panel = (RectTransform)new GameObject("Panel").transform;
			results.panel.SetParent(results.transform, false);
			Button village = Scenes.Add<Button>("VillageButton", results.panel);
			village.onClick.AddListener(results.GoToVillage);
			Button again = Scenes.Add<Button>("CombatAgainButton", results.panel);
			again.onClick.AddListener(results.PlayAgain);
			// The controller keeps the play-again button's RectTransform, while the village button
			// is reached only through its listener.
			results.CombatAgainButton = (RectTransform)again.transform;
		}

		#endregion
	}
}
