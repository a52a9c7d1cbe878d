/*
 * Builds the player's side of the field when the GameManager enters the Initializing state, then
 * hands control to the Lobby state. Awake subscribes to the manager's state events and blanks the
 * labels. OnManagerStateStarts runs the OnActivation coroutine, which sets up the formation from
 * the cached team, snaps the field slots into place and waits for DisplayUserInfo. DisplayUserInfo
 * fills the player labels, places field fighters and spawned reserves, drops them in and then
 * makes them draggable. Only after all of this does the manager switch to Lobby.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


namespace Combats
{
	public class InitializingGUIController : MonoBehaviour
	{
		// ------------------------------------------
		// Decorative Stuff
		// ------------------------------------------
		public static float DROP_FIGHTERS_DURATION = 0.5f;			// Time in seconds to drop a fighter
		/// <summary>
		/// Each fighter's drop start is DROP_FIGHTERS_DURATION plus a random value in [0,
		/// DROP_DELAY_RANGE], so with these values it falls between 0.5 and 0.6 seconds.
		/// </summary>
		public static float DROP_DELAY_RANGE = 0.1f;  				// Max random time delay before dropping a fighter
		
		// ------------------------------------------
		// Reference Stuff
		// ------------------------------------------
		public FighterController FighterPrefab;
		public Text playerName;
		public Text playerGold;
		public Text playerCups;
		public PlayField playField;
		public FormationController FormationController;
		public FighterSlotController[] FieldSlots;
		public FighterSlotController[] ReserveSlots;
		public FormationDefinition[] FormationDefinitions;

		// ------------------------------------------
		// Unity Methods
		// ------------------------------------------
		void Awake()
		{
			// Subscribing in Awake puts the handlers in place before any state change that happens
			// during scene startup.
			Singleton<GameManager>.Instance.OnStateStarts += OnManagerStateStarts;
			Singleton<GameManager>.Instance.OnStateFinish += OnManagerStateFinished;

			playerName.text = string.Empty;
			playerGold.text = string.Empty;
			playerCups.text = string.Empty;
		}

		// ------------------------------------------
		// Public Methods
		// ------------------------------------------
		public void OnManagerStateStarts(GameManager.State state)
		{
			if (state == GameManager.State.Initializing){
				StartCoroutine(OnActivation());
			}
		}

		public void OnManagerStateFinished(GameManager.State state)
		{
			if (state == GameManager.State.Initializing){
			}
		}

		// ------------------------------------------
		// Assistant Methods
		// ------------------------------------------
		IEnumerator OnActivation()
		{
			FormationController.Init(Singleton<Cache>.Instance.Team);

			// This static list holds every active slot in the scene, both field and reserve slots,
			// and DraggableFighter uses it for its drop targets.
			DraggableFighter.FighterSlots = FindObjectsOfType<FighterSlotController>();

			Singleton<AudioManager>.Instance.Play(AudioManager.SoundClip.Horn, 0.2f, 1f);

			// The immediate flag makes the slots jump to the formation positions without
			// animating.
			RepositionFieldSlots(Singleton<Cache>.Instance.Team.Formation, true);
			// Waiting on this coroutine means the Lobby state only begins after the user info is
			// shown and the drop wait has passed.
			yield return StartCoroutine(DisplayUserInfo());

			Singleton<GameManager>.Instance.SetState(GameManager.State.Lobby);
		}

		IEnumerator DisplayUserInfo()
		{
			User player = Singleton<GameManager>.Instance.Player;

			playerName.text = player.name;
			playerGold.text = player.gold.ToString();
			playerCups.text = player.cups.ToString();

			playField.Populate(player.id, player.team, PlayField.TeamType.Visitor);
			var reserves = PopulateReserves(player);
			var fightersList = playField.GetFighters(PlayField.TeamType.Visitor);

			// Reserves are appended so that deploying and enabling interaction below cover both
			// field and reserve fighters. They are also registered with the play field as visitors
			// on the next step.
			fightersList.AddRange(reserves);
			
			DeployFighters(fightersList, FighterController.visitorColor);
			playField.AddFighters(PlayField.TeamType.Visitor, reserves);

			yield return new WaitForSeconds(DROP_FIGHTERS_DURATION);

			// In the tutorial the fighters are left non-draggable.
			if (!Singleton<GameManager>.Instance.IsTutorial)
			{
				SetFightersInteractable(fightersList);
			}
		}

		void SetFightersInteractable(List<FighterController> fighters)
		{
			DraggableFighter dragComponent;

			for (int i = 0; i < fighters.Count; i++)
			{
				dragComponent = fighters[i].transform.GetSafeComponent<DraggableFighter>();
				if (dragComponent != null)
				{
					dragComponent.Interactable = true;
				}
			}
		}

		void DeployFighters(List<FighterController> fighters, Color outlineColor)
		{
			foreach (FighterController fighter in fighters)
			{
				// Fighters that are alive and not in training have their attribute tokens and
				// fight values hidden. Injured or training fighters keep them visible.
				if (fighter.Fighter.attributes.health > 0 && !fighter.Fighter.attributes.isTraining)
				{
					fighter.ShowAttributeTokens(false);
					fighter.ShowFightAttributeValues(false);
				}

				// Only lined-up fighters are dropped, each with its own random start delay.
				if (fighter.Fighter.isLinedUp)
				{
					float delay = DROP_FIGHTERS_DURATION + Random.Range(0f, DROP_DELAY_RANGE);
					fighter.DropDown(delay, DROP_FIGHTERS_DURATION);
				}
			}
		}

		void RepositionFieldSlots(Formation formation, bool immediate = false)
		{
			// Picks the first definition whose formation matches. If none matches, nothing moves
			// and no sound plays.
			FormationDefinition formationDefinition = System.Array.Find(FormationDefinitions, delegate(FormationDefinition x) { return (x.formation == formation); });

			if (formationDefinition != null)
			{
				Singleton<SoundManager>.Instance.PlaySoundByName("FormationChange");

				for (int i = 0; i < FieldSlots.Length; i++)
				{
					// Positions are indexed by slot index, so the definition needs at least as
					// many positions as there are FieldSlots.
					FieldSlots[i].ReassignPosition(formationDefinition.positions[i], immediate);
				}
			}
		}

		List<FighterController> PopulateReserves(User user)
		{
			var fightersCollection = new List<FighterController>();
			var reserveFighters = user.team.GetFighters(FieldPositions.Reserves);

			for (int i = 0; i < ReserveSlots.Length; ++i)
			{
				// One fighter is spawned per reserve slot while reserve fighters remain. For
				// example, 5 slots and 3 reserves spawn 3 fighters and break at i = 3. Reserves
				// beyond the slot count are never spawned.
				if (reserveFighters.Count > i)
				{
					var spawn = FighterPrefab.Spawn(ReserveSlots[i].transform.position);

					spawn.Setup(user.id, reserveFighters[i], PlayField.TeamType.Allied);

					var dragComponent = spawn.gameObject.GetSafeComponent<DraggableFighter>();

					// This uses Unity's implicit bool test on the component, so a missing or
					// destroyed component skips slot assignment, but the fighter is still
					// returned.
					if (dragComponent)
					{
						ReserveSlots[i].SetFighter(dragComponent);
					}

					fightersCollection.Add(spawn);
				}
				else
				{
					break;
				}
			}

			return fightersCollection;
		}
	}
}
