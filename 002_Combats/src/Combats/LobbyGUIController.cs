/*
 * Runs the lobby screen where the player browses opponents before a battle. Entering the Lobby
 * state reads the shown gold, shows the player's card and asks the GameManager for a first
 * opponent. Every opponent arrives through OnOpponentReceived, which updates the loot banner and
 * runs DeployOpponent. DeployOpponent charges gold if Next was pressed, shows the opponent and
 * drops its fighters, then re-enables the buttons. Accept locks the player's fighters and starts
 * the battle. Leaving the Lobby or Combat state slides or fades the panels away through iTween
 * callbacks. Swap and formation events from the Cache are copied into the manager's player team,
 * and formation toggles reposition the field slots.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;


namespace Combats
{
	public class LobbyGUIController : MonoBehaviour
	{
		[Header("Visuals")]
		public RankingVisualData RankingVisuals;
		
		// ------------------------------------------
		// Decorative Stuff
		// ------------------------------------------
		public static float DROP_FIGHTERS_DURATION = 0.5f;			// Time in seconds to drop a fighter
		public static float DROP_DELAY_RANGE = 0.1f;  				// Max random time delay before dropping a fighter
		/// <summary>
		/// This duration is shared by the banner slide and the resource container tweens.
		/// </summary>
		public static float LOOT_BANNER_HIDING_DURATION = 0.7f;		// "Hide Loot Banner" animation duration

		// ------------------------------------------
		// GUI Stuff
		// ------------------------------------------
		[Header("GUI Stuff")]
		public RectTransform panel;
		public CanvasGroup playerInfoContainer;
		public Text playerGoldLabel;
		public CanvasGroup opponentInfoContainer;
		
		// Loot Banner (pink)
		public RectTransform lootBannerContainer;
		public Text GoldLoot; 
		public Text CupsLoot; 
		/// <summary>
		/// The banner is moved by this offset relative to its current position when hidden.
		/// </summary>
		public Vector3 lootBannerHiddenDisplacement;
		public EaseType lootBannerHideEasing;

		// Bottom Container (cream)
		public RectTransform bottomContainer;
		public PlayerInfoGUIController playerController;
		public PlayerInfoGUIController opponentController;
		public AvatarController OpponentAvatarController; 	// Centralize references
		public Text opponentGold;
		public Text opponentCups;

		// User Resources
		public RectTransform playerResourcesContainer;
		public RectTransform opponentResourcesContainer;
		/// <summary>
		/// The offset is subtracted from the player container and added to the opponent container,
		/// so the two slide in opposite directions.
		/// </summary>
		public Vector3 resourcesHiddenDisplacement;

		// Action Buttons
		public Button nextButton;
		public Button acceptButton;
		public Button backButton;
		public Text goldToChargeLabel;
		
		// ------------------------------------------
		// Reference Stuff
		// ------------------------------------------
		[Header("Entities")]
		public PlayField playField;
		public FormationController FormationController;
		public FighterSlotController[] FieldSlots;
		public FormationDefinition[] FormationDefinitions;

		// ------------------------------------------
		// Private Data
		// ------------------------------------------
		private int currentUserGold;	// Represents the current user gold, post all charges
		private int tweenUserGold;		// Represents the last user gold BEFORE the latest charge
		/// <summary>
		/// This stays false until Next is first pressed and is never reset. The first opponent is
		/// therefore free, and every later one costs goldToCharge.
		/// </summary>
		private bool chargeGold;
		private bool battleStarted;
		/// <summary>
		/// Counts the opponents received so far.
		/// </summary>
		private int opponentIndex;
		
		// ------------------------------------------
		// Tutorial
		// ------------------------------------------
		private static string[] THERE_THEY_ARE = new string[]
		{
			"700.text.tutorial.10",	// As soon as your squad is ready, press Combat Now! and let the battle begin!
			"700.text.tutorial.11",	// Say . . . there they are!
			"700.text.tutorial.12",	// Alright! Thats the vibe! Now lets ask this dude to rock with us!
		};

		// ------------------------------------------
		// Unity Methods
		// ------------------------------------------
		void Awake()
		{
			Singleton<GameManager>.Instance.OnStateFinish += OnManagerStateFinished;
			Singleton<GameManager>.Instance.OnStateStarts += OnManagerStateStarts;
			// This is FormationController's own event for toggle changes, separate from the Cache
			// formation event hooked in Start.
			FormationController.OnFormationChanged += OnFormationChanged;

			panel.gameObject.SetActive(true);
			// Both buttons stay disabled until the first opponent has been deployed.
			nextButton.interactable = false;
			acceptButton.interactable = false;
			// The cost is shown with a minus sign, read once here: a goldToCharge of 50 shows
			// "-50".
			goldToChargeLabel.text = "-" + Singleton<GameManager>.Instance.goldToCharge;
			opponentGold.text = string.Empty;
			opponentCups.text = string.Empty;
		}

		void Start()
		{
			// The tutorial offers only Accept, so Next and Back are hidden and the formation
			// toggles are locked.
			if (Singleton<GameManager>.Instance.IsTutorial)
			{
				nextButton.gameObject.SetActive(false);
				backButton.gameObject.SetActive(false);
				FormationController.EnableToggles(false);
			}
			// These Cache listeners are removed in OnDestroy.
			Singleton<Cache>.Instance.OnFightersSwapped.AddListener(OnFightersSwapped);
			Singleton<Cache>.Instance.OnFormationChanged.AddListener(OnFormationChanges);
		}

		void OnDestroy()
		{
			// The Cache listeners are only removed when a Cache instance exists. The
			// FormationController event is detached either way.
			if (Singleton<Cache>.Instance != null)
			{
				Singleton<Cache>.Instance.OnFightersSwapped.RemoveListener(OnFightersSwapped);
				Singleton<Cache>.Instance.OnFormationChanged.RemoveListener(OnFormationChanges);
			}
			FormationController.OnFormationChanged -= OnFormationChanged;
		}

		// ------------------------------------------
		// Public Methods
		// ------------------------------------------
		public void OnManagerStateStarts(GameManager.State state)
		{
			if (state == GameManager.State.Lobby){
				OnActivation();
			}
		}

		public void OnManagerStateFinished(GameManager.State state)
		{
			// Leaving the Lobby hides the bottom bar and slides out the banner and resource
			// containers. Leaving Combat fades out both info containers.
			if (state == GameManager.State.Lobby){
				bottomContainer.gameObject.SetActive(false);
				HideLootBanner();
				HideResourcesContainers();

			} else if (state == GameManager.State.Combat) {
				HideUsersInfoContainers();
			}
		}

		public void OnNextButton()
		{
			// The buttons stay locked until DeployOpponent finishes, so Next cannot be pressed
			// again while an opponent request is pending.
			nextButton.interactable = false;
			acceptButton.interactable = false;
			chargeGold = true;

			Singleton<AudioManager>.Instance.Play(AudioManager.SoundClip.CoinBag, 1f, 1f);
			Singleton<GameManager>.Instance.GetNextOpponent(OnOpponentReceived);
		}

		public void OnAcceptButton()
		{
            // Once the battle starts, the player's fighters can no longer be rearranged.
            DisableVisitorsDrag();
			
			backButton.interactable = false;
			acceptButton.interactable = false;
			nextButton.interactable = false;
			battleStarted = true;

			Singleton<AudioManager>.Instance.Play(AudioManager.SoundClip.Crowd1, 1f, 1f);
			Singleton<GameManager>.Instance.StartBattle();

			if (Singleton<GameManager>.Instance.IsTutorial)
			{
				Singleton<TutorialPanel>.Instance.HideHand();
			}
		}

		// ------------------------------------------
		// Assistance Methods
		// ------------------------------------------
		void OnActivation()
		{
			// The starting gold comes from the label text. int.Parse throws a FormatException if
			// that text is not an integer, for example when it is empty.
			currentUserGold = int.Parse(playerGoldLabel.text);
			acceptButton.interactable = false;
			nextButton.interactable = false;

			Singleton<GameManager>.Instance.GetFirstOpponent(OnOpponentReceived);

			global::User playerCache = Singleton<Cache>.Instance.User;
			// Builds a User for the player card from cached values, passing zeros and null for the
			// remaining constructor arguments.
			User playerObject = new User(playerCache.DeviceID, playerCache.Name, 0, 0, 0, playerCache.GoldStored, playerCache.Cups, playerCache.RankingClass, playerCache.RankingLevel, null);
			playerController.Init(playerObject);
		}

		void OnOpponentReceived(Opponent newOpponent)
		{
			opponentIndex++;
			// Update loot banner
			GoldLoot.text = newOpponent.GoldLoot.ToString();
			CupsLoot.text = newOpponent.CupsLoot.ToString();
			
			StartCoroutine(DeployOpponent(newOpponent.OpponentUser));
		}

		IEnumerator DeployOpponent(User newOpponent)
		{
			// Gold is deducted before the new opponent is shown, so the counter animates while the
			// fighters drop.
			if (chargeGold)
				UpdateUserGold();
			
			yield return StartCoroutine(ShowOpponentInfo(newOpponent));

			acceptButton.interactable = true;
			
			// Accept is always enabled, but Next is enabled only if the remaining gold covers
			// another charge. With 120 gold and a charge of 50: after the first Next the gold is
			// 70 and Next is on; after the second it is 20 and Next stays off.
			if (currentUserGold >= Singleton<GameManager>.Instance.goldToCharge)
			{
				nextButton.interactable = true;
			}
		}

		void UpdateUserGold()
		{
			// tweenUserGold keeps the pre-charge amount and currentUserGold the post-charge one.
			// iTween then animates from the old value to the new one over 1 second, calling
			// OnUpdateUserGold by name on each update.
			tweenUserGold = currentUserGold;
			currentUserGold = (tweenUserGold - Singleton<GameManager>.Instance.goldToCharge);

			iTween.ValueTo(gameObject, iTween.Hash(	"from", tweenUserGold,
			                                      	"to", (tweenUserGold - Singleton<GameManager>.Instance.goldToCharge),
			                                    	"time", 1f,
			                                    	"onupdate", "OnUpdateUserGold"));
		}

		void OnUpdateUserGold(float value)
		{
			// The label changes only when the floored tween value drops below the last shown
			// value. For example, going from 120 to 70, a value of 96.4 shows 96, and repeated
			// frames at 96 are skipped, so the label only counts down.
			if (tweenUserGold > Mathf.FloorToInt(value))
			{
				tweenUserGold = Mathf.FloorToInt(value);
				playerGoldLabel.text = tweenUserGold.ToString();
			}
		}
		
		void OnFightersSwapped(global::Fighter fighterA, global::Fighter fighterB)
		{
			// A swap made through the Cache is mirrored into the GameManager's player team by
			// fighter ID.
			Singleton<GameManager>.Instance.Player.team.SwapFighters(fighterA.ID, fighterB.ID);
		}

		void OnFormationChanges(Formation newFormation)
		{
			// Maps the Formation enum onto the team's Formations enum. Any value not listed falls
			// back to Neutral.
			Formations formation = Formations.Neutral;
			switch (newFormation)
			{
				case Formation.Defensive:
					formation = Formations.Defensive;
					break;
				case Formation.Neutral:
					formation = Formations.Neutral;
					break;
				case Formation.Offensive:
					formation = Formations.Offensive;
					break;
			}
			Singleton<GameManager>.Instance.Player.team.Formation = formation;
		}

		IEnumerator ShowOpponentInfo(User newOpponent)
		{
			// Update user info
			OpponentAvatarController.LoadAvatar(newOpponent.id);
			opponentController.Init(newOpponent);
			opponentCups.text = newOpponent.cups.ToString();
			opponentGold.text = newOpponent.gold.ToString();

			playField.Populate(newOpponent.id, newOpponent.team, PlayField.TeamType.Local);
			// The fighter drop is started but not awaited. The wait on the next line (0.6 seconds
			// with the current values) covers it instead.
			StartCoroutine(DeployFighters(playField.GetFighters(PlayField.TeamType.Local), FighterController.localColor));
			
			yield return new WaitForSeconds(DROP_FIGHTERS_DURATION + DROP_DELAY_RANGE);
			
			if (Singleton<GameManager>.Instance.IsTutorial)
			{
				// In the tutorial, the messages must be dismissed before the hand appears on the
				// Accept button.
				yield return StartCoroutine(TutorialThereTheyAre());
				StartCoroutine(TutorialHighlightAcceptButton());
			}
		}

		IEnumerator DeployFighters(List<FighterController> fighters, Color outlineColor)
		{
			int currentOpponentIndex = opponentIndex;

			foreach(FighterController fighter in fighters){
				// Each opponent fighter starts dropping after 0.5 to 0.6 seconds, with the same
				// timing as the player's fighters.
				float startingTime = DROP_FIGHTERS_DURATION + UnityEngine.Random.Range(0f, DROP_DELAY_RANGE);
				fighter.DropDown(startingTime, DROP_FIGHTERS_DURATION);
			}

			yield return new WaitForSeconds(DROP_FIGHTERS_DURATION * 2 + DROP_DELAY_RANGE);	// 2 Times the drop time
		}

		void DisableVisitorsDrag()
		{
			var visitorFighters = playField.GetFighters(PlayField.TeamType.Visitor);
			DraggableFighter dragComponent;

			for (int i = 0; i < visitorFighters.Count; i++)
			{
				dragComponent = visitorFighters[i].transform.GetSafeComponent<DraggableFighter>();
				if (dragComponent != null)
				{
					dragComponent.Interactable = false;
					// Both the Interactable flag is cleared and the component itself is disabled.
					dragComponent.enabled = false;
				}
			}
		}
		
		// ----------------------------------------------
		// Actions after result recieved
		// ----------------------------------------------

		void HideLootBanner()
		{
			// MoveAdd shifts the banner by the hidden offset over LOOT_BANNER_HIDING_DURATION with
			// no delay, using the configured easing.
			lootBannerContainer.gameObject.MoveAdd(lootBannerHiddenDisplacement, LOOT_BANNER_HIDING_DURATION, 0, lootBannerHideEasing);
		}

		
		void HideResourcesContainers()
		{
			// ValueTo tweens a Vector3 rather than moving the object. The named onupdate methods
			// write each value into the container position, and the oncomplete methods deactivate
			// the containers when they finish.
			iTween.ValueTo(gameObject, iTween.Hash(	"from", playerResourcesContainer.transform.position,
			                                     	"to", playerResourcesContainer.transform.position - resourcesHiddenDisplacement,
			                                     	"time", LOOT_BANNER_HIDING_DURATION,
			                                     	"easetype", lootBannerHideEasing.ToString(),
			                                     	"onupdate", "PlayerResourcesMoveOnUpdate",
			                                     	"oncomplete", "PlayerHideOnComplete"));

			iTween.ValueTo(gameObject, iTween.Hash(	"from", opponentResourcesContainer.transform.position,
			                                     	"to", opponentResourcesContainer.transform.position + resourcesHiddenDisplacement,
			                                     	"time", LOOT_BANNER_HIDING_DURATION,
			                                     	"easetype", lootBannerHideEasing.ToString(),
			                                     	"onupdate", "OpponentResourcesMoveOnUpdate",
			                                     	"oncomplete", "OpponentHideOnComplete"));
		}

		void HideUsersInfoContainers()
		{
			// Fades both info containers from fully visible to transparent over 0.5 seconds
			// through UsersInfoFadeOnUpdate.
			iTween.ValueTo(gameObject, iTween.Hash(	"from", 1f,
			                                     	"to", 0f,
			                                     	"time", 0.5f,
			                                     	"onupdate", "UsersInfoFadeOnUpdate"));
		}

		void RepositionFieldSlots(Formation formation, bool immediate = false)
		{
			// Same lookup as on the initializing screen: with no matching definition, the slots
			// are left as they are and no sound plays.
			FormationDefinition formationDefinition = Array.Find(FormationDefinitions, delegate(FormationDefinition x){ return (x.formation == formation);});
			
			if (formationDefinition != null)
			{
				Singleton<SoundManager>.Instance.PlaySoundByName("FormationChange");
				
				for (int i = 0; i < FieldSlots.Length; i++)
				{
					FieldSlots[i].ReassignPosition(formationDefinition.positions[i], immediate);
				}
			}
		}

		// ------------------------------------------
		// Ease functions responses from tween elements
		// ------------------------------------------
		void UsersInfoFadeOnUpdate(float value)
		{
			playerInfoContainer.alpha = value;
			opponentInfoContainer.alpha = value;
		}

		void PlayerResourcesMoveOnUpdate(Vector3 position)
		{
			playerResourcesContainer.transform.position = position;
		}

		void OpponentResourcesMoveOnUpdate(Vector3 position)
		{
			opponentResourcesContainer.transform.position = position;
		}

		void PlayerHideOnComplete()
		{
			playerResourcesContainer.gameObject.SetActive(false);
		}

		void OpponentHideOnComplete()
		{
			opponentResourcesContainer.gameObject.SetActive(false);
		}
		// ------------------------------------------
		// Listener Methods
		// ------------------------------------------
		void OnFormationChanged(Formation newFormation)
		{
			// Toggle changes animate the slots, because immediate is left false.
			RepositionFieldSlots(newFormation);
		}

		// ------------------------------------------
		// Tutorial
		// ------------------------------------------

		IEnumerator TutorialThereTheyAre()
		{
			bool done = false;
			// The panel signals completion through this callback. The WaitUntil below also covers
			// the case where the callback fires after ShowTutorial's coroutine has returned.
			yield return StartCoroutine(Singleton<TutorialPanel>.Instance.ShowTutorial(true, false, delegate()
			{
				done = true;
			}, THERE_THEY_ARE));
			yield return new WaitUntil(() => done == true);
		}

		IEnumerator TutorialHighlightAcceptButton()
		{
			// The hand pointer stays on the Accept button until OnAcceptButton hides it.
			Singleton<TutorialPanel>.Instance.ShowHand(acceptButton.transform.position);
			yield return null;
		}
	}
}
