/*
 * Runs one combat between the player's fighters (the "visitor" side) and the current opponent's
 * fighters (the "local" side) in the field section chosen in GameManager. It starts when
 * GameManager enters its Combat state and hands over by setting the Results state. OnActivation
 * drives every step as a chain of coroutines: it picks and places the fighters, moves the camera,
 * and sums speed to decide which side attacks. An attack subphase follows, with attribute sums
 * filling dice bars, dice rolls and skill passes, and then one counterattack with the roles
 * swapped. The field mTeamAttackTurn is the state the whole chain shares, and every role-based
 * lookup (GetEffects, GetDiceContainer, GetFighters, AvatarPosition) maps Attack and Defense to a
 * side through it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Combats
{
	public class CombatGUIController : MonoBehaviour
	{
        #region Consts

        /// <summary>
        /// Seconds spent on each fighter when attribute values are added up; 60% of it is particle
        /// flight time. For speed, each enabled fighter takes twice that 0.18 s, so 0.36 s; in
        /// ResolveCombatValues it takes 0.18 s plus the remaining 0.12 s.
        /// </summary>
        public static float TIME_BETWEEN_UNFOLDS = 0.3f;
        public static float COMBAT_ROLE_DISPLAY_TIME = 1f;
        /// <summary>
        /// Seconds of dice-bar fill per attribute point: a side whose attributes sum to 15 fills
        /// its bar for 15 * 0.2 = 3 s.
        /// </summary>
        public static float DICE_BAR_FILL_TIME_FACTOR = 0.2f;
        public static float HIGHLIGHT_DICE_TIME = 1.5f;
        public static float TIME_BETWEEN_ATTACKS = 1f;
        public static float HIGHLIGHT_POTION_DURATION = 0.3f;

        public static float SOUNDS_VOLUME = 1f;
        /// <summary>
        /// Pitch reached when an attribute sum hits 50 in CalculateRelativePitch; a sum of 0 plays
        /// at pitch 1.
        /// </summary>
        public static float ATTRIBUTE_MAX_PITCH = 1.4f;

        /// <summary>
        /// Goals given to the side that still has an enabled fighter when the other side has none,
        /// in CheckForUsefulFighters.
        /// </summary>
        public static int GOALS_ON_DEFEATED_FIGHTERS = 5;

        /// <summary>
        /// Localization keys passed to TutorialPanel.ShowTutorial; only read when GameManager
        /// reports a tutorial.
        /// </summary>
        public static string SPEED_EXPLAINING = "700.text.tutorial.14";
        public static string WE_ARE_FASTER = "700.text.tutorial.15";
        public static string ATTACK_EXPLAINING = "700.text.tutorial.16";
        private static string YOUR_TROOPS_CHARGE = "700.text.tutorial.17";
        private static string GODS_HAVE_BLESSED_YOU = "700.text.tutorial.19";
        private static string[] PATIENCE_KID = new string[] { "700.text.tutorial.20", "700.txt.tutorial.21" };
        private static string YOU_DIDNT_FINISH_THEM = "700.txt.tutorial.22";
        private static string BUCKLE_UP = "700.txt.tutorial.23";
        private static string YOU_WON = "700.txt.tutorial.24";

        #endregion

        #region Structs

        /// <summary>
        /// Result carrier for the concurrent summing coroutines. Finished is false in the default
        /// value, so the pollers in UnfoldSpeedValues and ResolveCombatDice keep waiting until the
        /// final IntReturn(true, sum) has been yielded.
        /// </summary>
        struct IntReturn {
            public bool Finished;
            public int Value;

            public IntReturn (bool finished, int value) {
                Finished = finished;
                Value = value;
            }
        }

        #endregion

        #region Enums

        private enum PotionResolutionTime
		{
			AfterAttributeDiceCount,
			AfterAttackDiceAreShown,
			AfterDefenseDiceAreShown,
		}

		#endregion
		
		#region UI Public Properties
		
		[Header("GUI Stuff")]
		public CanvasGroup combatPanel;
		public GoalDisplayGUIController ScorePanel;
		public SpeedCounterGUIController speedPanelController;
		public DiceBarGUIController visitorDiceBar;
		public DiceBarGUIController localDiceBar;
		public CanvasGroup dicebarContainer;
		public PotionGUIController visitorPotionController;
		public PotionGUIController localPotionController;
        public PowerUpHighlightController powerupHighlightController;
		public UnityEngine.UI.Image fieldSeparator;
		public float separatorDrawingDuration;
		public EaseType separatorDrawingEase;
		public RectTransform playerFightersBoundsContainer;
		public RectTransform opponentFightersBoundsContainer;
		public RollButtonGUIController RollDiceButton;
		public EaseType fightersRepositionEase;
		public CombatRoleDisplayGUIController mCombatRoleDisplayController;
		public GoalDisplayGUIController mGoalDisplayController;
		public Camera GUICamera;
	    public AvatarController PlayerAvatar;
	    public AvatarController OpponentAvatar;
        public HighlightSkillController HighlightSkill;
        #endregion
		
		#region World Public Properties
		
		[Header("Entities")]
		public PlayField playField;
		public DiceContainerController visitorDiceContainer;
		public DiceContainerController localDiceContainer;

	    [Header("Skills")]
	    public SkillManager SkillManager;
        public SkillProvider SkillProvider;
        public DiceProvider DiceProvider;
	    public SkillBarController VisitorSkillBar;
	    public SkillBarController LocalSkillBar;
		
		#endregion
		
		#region Camera Public properties
		
		[Header("Camera movement")]
		public Camera WorldCamera;
		/// <summary>
		/// World-camera targets for the Left, Middle and Right field sections, picked in
		/// MoveCamera.
		/// </summary>
		public Vector3 cameraLeftPosition;
		public Vector3 cameraMiddlePosition;
		public Vector3 cameraRightPosition;
		/// <summary>
		/// Orthographic size that the world camera is tweened to over cameraEasingTime when combat
		/// starts.
		/// </summary>
		public float TargetCameraSize = 3f;
		public float cameraEasingTime;
		public EaseType cameraMovementEasing;
		public EaseType cameraZoomEasing;
		
		#endregion

	    #region Shaking public properties

	    /// <summary>
	    /// Compared against the magnitude of the gyroscope's user acceleration in Update; a
	    /// stronger shake counts as pressing the roll button.
	    /// </summary>
	    [Header("Shaking related")]
		public float shakingThreshold;
		
		#endregion

        /// <summary>
        /// Recorded dice throws that ShowDice hands to the two throwers during the tutorial, one
        /// list for each mix of side and role, so the tutorial rolls replay the same way.
        /// </summary>
        [Header("Tutorial dice data")]
        public DiceThrowPlayer mVisitorDiceThrower;
        public DiceThrowPlayer mLocalDiceThrower;
        public List<TransformHistory> mPlayerTutorialAttack;
        public List<TransformHistory> mOpponentTutorialDefense;
        public List<TransformHistory> mPlayerTutorialDefense;
        public List<TransformHistory> mOpponentTutorialAttack;
        #region Private Properties
        
        /// <summary>
        /// Player's fighters from the selected section, filled in OnActivation.
        /// RepositionUserFighters sorts this list in place from top to bottom, so every later loop
        /// runs in screen order.
        /// </summary>
        private List<FighterController> mVisitorUsefulFighters;
		private List<FighterController> mLocalUsefulFighters;
		private int mVisitorSpeed;
		/// <summary>
		/// Side attacking in the current subphase. UnfoldSpeedValues sets it and StartCounterAttack
		/// flips it; every role-to-side mapping in this class reads it.
		/// </summary>
		private PlayField.TeamType mTeamAttackTurn;
		/// <summary>
		/// Set at the first StartCounterAttack, so the recursive AttackSubphase it starts ends the
		/// combat instead of swapping roles again.
		/// </summary>
		private bool mCounterAttackDone;
		/// <summary>
		/// Set when a side has no enabled fighters at the start, which makes StartAttackSubphase
		/// skip the whole attack flow.
		/// </summary>
		private bool battleEnded;
		/// <summary>
		/// While true, WaitForUserTouch keeps waiting; OnUserAcceptRoll or a device shake clears
		/// it.
		/// </summary>
		private bool lockDiceRoll;
		/// <summary>
		/// Lets Update poll the gyroscope; it is only true while WaitForUserTouch is waiting on a
		/// gyroscope-capable device.
		/// </summary>
		private bool checkDeviceShake;
		
		#endregion
		
		#region Unity Methods

		/// <summary>
		/// Subscribes to GameManager state changes so that the Combat and Results states drive this
		/// controller, and hands this controller to the skill manager.
		/// </summary>
		void Awake ()
		{
			Singleton<GameManager>.Instance.OnStateStarts += OnManagerStateStarts;
            SkillManager.SetCombatController(this);
        }
		
		/// <summary>
		/// Hides the combat panel, the roll button and the dice bars until a combat starts;
		/// PrepareDiceBars and ShowDiceBars later fade the bars back in.
		/// </summary>
		void Start ()
		{
			combatPanel.gameObject.SetActive(false);
			RollDiceButton.gameObject.SetActive(false);
			dicebarContainer.alpha = 0;
            iTweenExtensions.Init(RollDiceButton.gameObject);
        }
        
		/// <summary>
		/// Shake detection: while a player roll is pending, a hard enough shake releases the dice
		/// just like the roll button.
		/// </summary>
		void Update ()
		{
			if (checkDeviceShake) {
				if (Input.gyro.userAcceleration.magnitude > shakingThreshold) {
					lockDiceRoll = false;
				}
			}
		}

		#endregion

		#region Private Methods
		
		/// <summary>
		/// Maps a role to a skill bar through the current attacker. For example, with the local
		/// side attacking, Defense gives VisitorSkillBar. The result changes after
		/// StartCounterAttack flips mTeamAttackTurn.
		/// </summary>
		public SkillBarController GetEffects (CombatRole role) {
		    var result = role == CombatRole.Attack
                ? mTeamAttackTurn == PlayField.TeamType.Visitor ? VisitorSkillBar : LocalSkillBar
		        : mTeamAttackTurn == PlayField.TeamType.Visitor ? LocalSkillBar : VisitorSkillBar;

            return result;
		}

	    public void AttachEffect (SkillEffect effect, CombatRole role) {
	        var skillBar = GetEffects(role);
	        skillBar.AddEffect(effect);
	    }

	    public void AttachEffects (List<SkillEffect> effects, CombatRole role) {
	        var skillBar = GetEffects(role);
            skillBar.AddEffects(effects);
        }

	    public void RemoveEffect (SkillEffect effect, CombatRole role) {
	        var skillBar = GetEffects(role);
            skillBar.RemoveEffect(effect);
        }

	    public void ClearEffects (CombatRole role) {
	        var skillBar = GetEffects(role);
            skillBar.Clear();
        }

		/// <summary>
		/// Same role-to-side mapping as GetEffects, but for the dice containers: Attack gives the
		/// attacking side's container.
		/// </summary>
		public DiceContainerController GetDiceContainer(CombatRole role)
		{
		    var result = role == CombatRole.Attack
                ? mTeamAttackTurn == PlayField.TeamType.Visitor ? visitorDiceContainer : localDiceContainer
		        : mTeamAttackTurn == PlayField.TeamType.Visitor ? localDiceContainer : visitorDiceContainer;

            return result;

		}
		
		/// <summary>
		/// Returns the live fighter list of the side with that role, not a copy, so callers that
		/// change it change this controller's state.
		/// </summary>
		public List<FighterController> GetFighters(CombatRole role)
		{
		    var result = role == CombatRole.Attack
                ? mTeamAttackTurn == PlayField.TeamType.Visitor ? mVisitorUsefulFighters : mLocalUsefulFighters
		        : mTeamAttackTurn == PlayField.TeamType.Visitor ? mLocalUsefulFighters : mVisitorUsefulFighters;

            return result;
		}
		
		/// <summary>
		/// Picks the avatar of the side holding the role. By default it maps the avatar's position
		/// from GUI-camera space to world-camera space through the viewport; with worldPosition
		/// false, the raw transform position comes back.
		/// </summary>
		public Vector3 AvatarPosition(CombatRole role, bool worldPosition = true)
		{
            var avatar = role == CombatRole.Attack
                ? mTeamAttackTurn == PlayField.TeamType.Visitor ? PlayerAvatar : OpponentAvatar
                : mTeamAttackTurn == PlayField.TeamType.Visitor ? OpponentAvatar : PlayerAvatar;

            var result = avatar.transform.position;

            // Same GUI-to-world mapping as UIToWorldPoint: the point is placed in the viewport by
            // the GUI camera and turned back into a world point by the world camera.
            if (worldPosition)
            {
                result = WorldCamera.ViewportToWorldPoint(GUICamera.WorldToViewportPoint(avatar.transform.position));
            }

            return result;
		}

	    /// <summary>
	    /// Applies damage and records the hurt fighter with GameManager under its owner. A fighter
	    /// in neither list is hurt but not recorded.
	    /// </summary>
	    public void HurtFighter(FighterController fighter, int amount = 1)
	    {
            fighter.Hurt(amount, true);
	        
	        // Visitor fighters belong to the player, so they go to the player's hurt list; local
	        // fighters go to the opponent's.
	        if (mVisitorUsefulFighters.Contains(fighter)) {
                Singleton<GameManager>.Instance.AddPlayerHurtFighter(fighter.Fighter);
	        }
	        else if (mLocalUsefulFighters.Contains(fighter)) {
                Singleton<GameManager>.Instance.AddOpponentHurtFighter(fighter.Fighter);
	        }
	    }

	    /// <summary>
	    /// Scores for the side opposite the hurt fighter: a hurt player fighter gives the opponent
	    /// goals, and the score panel's first argument is the player's share.
	    /// </summary>
	    public void AddGoals(FighterController fighterHurt, int amount = 1)
	    {
	        if (mVisitorUsefulFighters.Contains(fighterHurt)) {
	            Singleton<GameManager>.Instance.AddOpponentGoals(amount);
                ScorePanel.AddGoals(0, amount);
	        }
            else if (mLocalUsefulFighters.Contains(fighterHurt)) {
                Singleton<GameManager>.Instance.AddPlayerGoals(amount);
                ScorePanel.AddGoals(amount, 0);
            }
	    }

        /// <summary>
        /// Scores for the side holding the role. For example, Defense while the local side attacks
        /// means the player defends, so the player gets the goals.
        /// </summary>
        public void AddGoals(CombatRole role, int amount = 1)
        {
            if ((role == CombatRole.Attack && mTeamAttackTurn == PlayField.TeamType.Visitor) ||
                (role == CombatRole.Defense && mTeamAttackTurn == PlayField.TeamType.Local)) {
                Singleton<GameManager>.Instance.AddPlayerGoals(amount);
                ScorePanel.AddGoals(amount, 0);
            } else if ((role == CombatRole.Attack && mTeamAttackTurn == PlayField.TeamType.Local) ||
                       (role == CombatRole.Defense && mTeamAttackTurn == PlayField.TeamType.Visitor)) {
                Singleton<GameManager>.Instance.AddOpponentGoals(amount);
                ScorePanel.AddGoals(0, amount);
            }
        }

	    /// <summary>
	    /// Combat starts the whole combat sequence; Results fades the panel out over 0.5 s.
	    /// </summary>
	    public void OnManagerStateStarts(GameManager.State state) {
			if (state == GameManager.State.Combat) StartCoroutine(OnActivation ());
            else if (state == GameManager.State.Results) combatPanel.AlphaTo(0, 0.5f);
		}
		
		/// <summary>
		/// Main sequence of a combat: set up the fighters, check that both sides can fight, then
		/// camera, initiative, and the attack subphases with their counterattack. The end sound
		/// plays whether or not the combat ran.
		/// </summary>
		IEnumerator OnActivation()
		{
			var visitor = Singleton<GameManager>.Instance.Player;
			var local = Singleton<GameManager>.Instance.CurrentOpponent;

			combatPanel.gameObject.SetActive(true);
            
            // Keeps only the fighters placed at the field position that the selected section
            // resolves to for each side; the others fade out at the same time.
            mVisitorUsefulFighters = playField.GetFighters(visitor.id, 
                visitor.team.GetFighters(PlayField.ResolveFieldPosition(PlayField.TeamType.Visitor, Singleton<GameManager>.Instance.SelectedSection)));
            mLocalUsefulFighters = playField.GetFighters(local.id, 
                local.team.GetFighters(PlayField.ResolveFieldPosition(PlayField.TeamType.Local, Singleton<GameManager>.Instance.SelectedSection)));
            StartCoroutine(FadeOutUselessFighters ());

	        // The typed coroutine exposes the routine's yielded bool. False means one side had no
	        // enabled fighter and the Results state is already set.
	        var checkFightersRoutine = this.StartCoroutine<bool>(CheckForUsefulFighters());
	        yield return checkFightersRoutine.coroutine;

	        // CheckForUsefulFighters runs a second time here, before the camera, initiative and
	        // attack steps, each of which is waited on in turn.
	        if (checkFightersRoutine.Value) {
	            yield return StartCoroutine(CheckForUsefulFighters());
	            yield return StartCoroutine(MoveCamera());
	            yield return StartCoroutine(ResolveInitiative());
	            yield return StartCoroutine(StartAttackSubphase());
            }

            Singleton<AudioManager>.Instance.Play(AudioManager.SoundClip.MatchEnds, SOUNDS_VOLUME, 1f, false);

            yield return true;
		}

	    /// <summary>
	    /// Yields true when both sides have an enabled fighter. Otherwise it ends the battle and
	    /// awards GOALS_ON_DEFEATED_FIGHTERS to the side that still has fighters. If neither side
	    /// has one, the first test matches and the player gets the goals. It then sets the Results
	    /// state and yields false.
	    /// </summary>
	    IEnumerator CheckForUsefulFighters() {
	        bool playerHasFighters = CheckForEnabledFighters(mVisitorUsefulFighters);
	        bool opponentHasFighters = CheckForEnabledFighters(mLocalUsefulFighters);

	        if (playerHasFighters && opponentHasFighters) {
                yield return true;
	        }
	        else {
	            battleEnded = true;
                
                if (!opponentHasFighters)
                    Singleton<GameManager>.Instance.AddPlayerGoals(GOALS_ON_DEFEATED_FIGHTERS);
                else if (!playerHasFighters)
                    Singleton<GameManager>.Instance.AddOpponentGoals(GOALS_ON_DEFEATED_FIGHTERS);

	            yield return StartCoroutine(FinishCombatPhase());
	            yield return false;
	        }
	    }
		
		/// <summary>
		/// Moves and zooms the world camera onto the selected section. A section outside Left,
		/// Middle and Right leaves the target at Vector3.zero.
		/// </summary>
		IEnumerator MoveCamera()
		{
			var position = Vector3.zero;
			switch (Singleton<GameManager>.Instance.SelectedSection) {
				case PlayField.FieldSection.Left:
					position = cameraLeftPosition;
					break;
				case PlayField.FieldSection.Middle:
					position = cameraMiddlePosition;
					break;
				case PlayField.FieldSection.Right:
					position = cameraRightPosition;
					break;
			}
			
			WorldCamera.gameObject.MoveTo(position, cameraEasingTime, 0, cameraMovementEasing);
            // iTween calls UpdateOrthographicCameraSize by name on every step, so renaming that
            // method stops the zoom.
            iTween.ValueTo(gameObject, iTween.Hash("from", WorldCamera.orthographicSize, "to", TargetCameraSize, 
                                                   "time", cameraEasingTime, "easetype", cameraZoomEasing.ToString(), "onupdate", "UpdateOrthographicCameraSize"));

			playField.ZoomIn(Singleton<GameManager>.Instance.SelectedSection, cameraEasingTime, cameraMovementEasing);
			// The move, zoom and play-field zoom all last cameraEasingTime; this wait lets them
			// finish before the fighters are placed and the separator is drawn.
			yield return new WaitForSeconds(cameraEasingTime);

			yield return StartCoroutine(RepositionFighters());
			yield return StartCoroutine(DrawVerticalLine());
        }

        /// <summary>
        /// Turns the two GUI placement rectangles into world bounds and starts both placements. It
        /// does not wait for the move tweens, which run for separatorDrawingDuration, the same time
        /// DrawVerticalLine then waits on.
        /// </summary>
        IEnumerator RepositionFighters() {
            var playerFightersBounds = GenerateBounds(playerFightersBoundsContainer, GUICamera, WorldCamera);
            var opponentFightersBounds = GenerateBounds(opponentFightersBoundsContainer, GUICamera, WorldCamera);

            StartCoroutine(RepositionUserFighters(mVisitorUsefulFighters, true, playerFightersBounds));
            StartCoroutine(RepositionUserFighters(mLocalUsefulFighters, false,opponentFightersBounds));

            yield return null;
        }

        /// <summary>
        /// Maps the rectangle's center and its min and max corners into world space. The difference
        /// between the corners becomes the size given to Bounds. For example, corners at (1, 2) and
        /// (5, 8) give a size of 4 by 6 around the mapped center.
        /// </summary>
        Bounds GenerateBounds(RectTransform container, Camera gUICamera, Camera worldCamera) {
            var centerPosition = UIToWorldPoint(container.position, gUICamera, worldCamera);
            var startPosition = UIToWorldPoint(container.transform.TransformPoint(container.rect.min), gUICamera, worldCamera);
            var endPosition = UIToWorldPoint(container.transform.TransformPoint(container.rect.max), gUICamera, worldCamera);

            var extents = new Vector3(endPosition.x - startPosition.x, endPosition.y - startPosition.y);

            var bounds = new Bounds(centerPosition, extents);
            return bounds;
        }

        Vector3 UIToWorldPoint(Vector3 point, Camera gUICamera, Camera worldCamera) {
            return worldCamera.ViewportToWorldPoint(gUICamera.WorldToViewportPoint(point));
        }

        /// <summary>
        /// Lays a side's fighters out in one row each, from top to bottom, across the bounds,
        /// zig-zagging between two columns. The visitor list starts in the right column, and only
        /// the visitor's fighters get HideAttributeTokens.
        /// </summary>
        IEnumerator RepositionUserFighters (List<FighterController> fighters, bool startRight, Bounds bounds)
		{
			var localFlip = startRight;
			var localActivation = startRight;
			
			// Row height is the bounds height split evenly; the first row's center sits half a row
			// below the top. For example, a height of 6 with 3 fighters gives rows at max.y - 1,
			// -3 and -5.
			var separator = (bounds.size.y / fighters.Count);
			var lastY = bounds.max.y - (separator / 2f);
			// Columns sit at one quarter and three quarters of the width. For example, min.x 0 and
			// width 8 give x 2 and x 6. A lone fighter always uses the quarter column, because the
			// offset needs more than one fighter.
			var fightersColumn = bounds.size.x / 4f;

            // Sorts the shared list by current height, highest first, so each fighter moves to the
            // row nearest its current position.
            fighters.Sort((a, b) => { return b.transform.position.y.CompareTo(a.transform.position.y); });

            foreach (var fighter in fighters) {
				var x = (bounds.min.x + fightersColumn) + (localFlip && fighters.Count > 1 ? fightersColumn * 2f : 0);
				var y = lastY;

				var destination = new Vector3(x, y);
				fighter.gameObject.MoveTo(destination, separatorDrawingDuration, 0, fightersRepositionEase);
				
				localFlip = !localFlip;
				lastY = lastY - separator;
				
				if (localActivation) {
					fighter.HideAttributeTokens (true);
				}
			}
			yield return null;
		}

        Vector3 UIToWorld(Vector3 point, Camera UICamera, Camera worldCamera) {
	        var viewportPoint = UICamera.WorldToViewportPoint(point);
	        var result = worldCamera.ViewportToWorldPoint(viewportPoint);
	        return result;
	    }

        Vector3 WorldToUI(Vector3 point, Camera UICamera, Camera worldCamera) {
	        var viewportPoint = worldCamera.WorldToViewportPoint(point);
	        var result = UICamera.ViewportToWorldPoint(viewportPoint);
	        return result;
	    }

        IEnumerator ShowPotions () {
			var visitorPotion = Singleton<GameManager>.Instance.Player.team.CheckPotion(PlayField.ResolveFieldPosition(PlayField.TeamType.Visitor, Singleton<GameManager>.Instance.SelectedSection));
			var localPotion = Singleton<GameManager>.Instance.CurrentOpponent.team.CheckPotion(PlayField.ResolveFieldPosition(PlayField.TeamType.Local, Singleton<GameManager>.Instance.SelectedSection));
			visitorPotionController.ShowPotion(visitorPotion);
			if (localPotion.type == PotionType.None) {
				localPotionController.ShowPotion(localPotion);
			} else {
				localPotionController.ShowMysteriousPotion();
			}
			yield return null;
		}
		
		/// <summary>
		/// Tweens the separator image's fill from 0 to 1 through UpdateDrawVerticalLine, then waits
		/// an extra second after the tween time before initiative begins.
		/// </summary>
		IEnumerator DrawVerticalLine()
		{
			iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", separatorDrawingDuration, "easetype", separatorDrawingEase.ToString(), "onupdate", "UpdateDrawVerticalLine"));
			yield return new WaitForSeconds(separatorDrawingDuration + 1f);
		}
		
		void UpdateDrawVerticalLine(float value)
		{
			fieldSeparator.fillAmount = value;
		}

	    void UpdateOrthographicCameraSize(float size) {
	        WorldCamera.orthographicSize = size;
	    }
		
		/// <summary>
		/// Fades out every fighter of both teams that is not at the combat's field position. After
		/// the fade time it recycles their game objects, so they stay gone for the rest of the
		/// combat.
		/// </summary>
		IEnumerator FadeOutUselessFighters ()
		{
			var visitorUselessFighters = GetUselessFighters (PlayField.TeamType.Visitor, Singleton<GameManager>.Instance.SelectedSection);
			var playerFightersToFadeOut = playField.GetFighters(Singleton<GameManager>.Instance.Player.id.ToString(), visitorUselessFighters);
			var localUselessFighters = GetUselessFighters (PlayField.TeamType.Local, Singleton<GameManager>.Instance.SelectedSection);
			playerFightersToFadeOut.AddRange(playField.GetFighters(Singleton<GameManager>.Instance.CurrentOpponent.id.ToString(), localUselessFighters));
			foreach (var fighter in playerFightersToFadeOut) {
				fighter.FadeTo(0f, cameraEasingTime, 0);
			}
			yield return new WaitForSeconds (cameraEasingTime);
			foreach (var fighter in playerFightersToFadeOut) {
				fighter.gameObject.Recycle();
			}
		} 

		/// <summary>
		/// Gathers a team's fighters from every FieldPositions value except the one that the side
		/// and section resolve to.
		/// </summary>
		List<Fighter> GetUselessFighters (PlayField.TeamType teamType, PlayField.FieldSection section)
		{
			var uselessFighters = new List<Fighter> ();
			var team = teamType == PlayField.TeamType.Visitor ? Singleton<GameManager>.Instance.Player.team : Singleton<GameManager>.Instance.CurrentOpponent.team;
			var usefulFieldPosition = PlayField.ResolveFieldPosition (teamType, section);
			foreach (FieldPositions fieldPosition in System.Enum.GetValues(typeof(FieldPositions))) {
				if (fieldPosition == usefulFieldPosition) continue;
				uselessFighters.AddRange (team.GetFighters (fieldPosition));
			}
			return uselessFighters;
		} 

		#endregion
		
		#region Speed routines

		/// <summary>
		/// Initiative: show speed tokens, sum each side's speed into the speed panel, which sets
		/// mTeamAttackTurn, then announce the combat roles and clear the speed display.
		/// </summary>
		IEnumerator ResolveInitiative ()
		{
		    // Tutorial text pauses the flow until the panel's callback reports it is closed.
		    if (Singleton<GameManager>.Instance.IsTutorial) {
                yield return StartCoroutine(TutorialSpeedExplaining());
		    }

            // A combined copy, so tokens for both sides are shown and hidden together without
            // touching the two source lists.
            var allFighters = new List<FighterController>(mVisitorUsefulFighters);
            allFighters.AddRange(mLocalUsefulFighters);

			yield return StartCoroutine(IntroduceSpeedPanel());
            yield return StartCoroutine(ShowTokens(allFighters, FighterController.Attribute.SpeedLabel));
            yield return StartCoroutine (UnfoldSpeedValues ());

			playField.ShowDiceShadow(0.3f);

            if (Singleton<GameManager>.Instance.IsTutorial) {
                yield return StartCoroutine(TutorialWeAreFaster());
            }

            yield return StartCoroutine(DisplayCombatRoles());

			yield return new WaitForSeconds(COMBAT_ROLE_DISPLAY_TIME);

			playField.HideDiceShadow(0.3f);
            yield return StartCoroutine(HideTokens(allFighters, FighterController.Attribute.SpeedLabel));
            
            // The speed panel hides while the role display is hidden. The goal display is started
            // without waiting, so the attack subphase starts while it animates in.
            StartCoroutine(speedPanelController.HidePanel(0.5f, EaseType.easeInOutQuad));
            yield return StartCoroutine(HideCombatRoles());

            StartCoroutine(mGoalDisplayController.Show(0.5f));
		}

	    IEnumerator IntroduceSpeedPanel() {
	        yield return StartCoroutine(speedPanelController.ShowPanel());
	    }

	    /// <summary>
	    /// Gives each enabled fighter's token its own random delay between 0 and 0.2 s so they pop
	    /// in staggered. The final 0.2 s wait covers the largest delay.
	    /// </summary>
	    IEnumerator ShowTokens(List<FighterController> fighters, params FighterController.Attribute[] attributes) {
            for (int i = 0; i < fighters.Count; i++) {
                var fighterController = fighters[i];

                if (!fighterController.disabled) {
                    for (int j = 0; j < attributes.Length; j++) {
                        var attribute = attributes[j];
                        fighterController.ShowAttributeToken(attribute, true, UnityEngine.Random.Range(0, 0.2f));
                    }
                }
            }

            // Disabled fighters are skipped, so they show no tokens.
            yield return new WaitForSeconds(0.2f);
        }

	    /// <summary>
	    /// Sums both sides' speed at the same time and polls every 0.1 s until both report
	    /// Finished. A tie goes to the visitor: 12 against 12 makes the player attack.
	    /// </summary>
	    IEnumerator UnfoldSpeedValues() {
            var visitorSpeedRoutine = this.StartCoroutine<IntReturn>(UnfoldSpeed(mVisitorUsefulFighters, speedPanelController, PlayField.TeamType.Visitor));
            var localSpeedRoutine = this.StartCoroutine<IntReturn>(UnfoldSpeed(mLocalUsefulFighters, speedPanelController, PlayField.TeamType.Local));

            while (!visitorSpeedRoutine.Value.Finished || !localSpeedRoutine.Value.Finished)
            {
                yield return new WaitForSeconds(0.1f);
            }

            var visitorSpeed = visitorSpeedRoutine.Value.Value;
            var localSpeed = localSpeedRoutine.Value.Value;
            yield return StartCoroutine(speedPanelController.ResolveInitiative());

            // Set only after the speed panel's resolution animation; every role lookup made
            // afterwards uses this side as the attacker.
            mTeamAttackTurn = visitorSpeed >= localSpeed ? PlayField.TeamType.Visitor : PlayField.TeamType.Local;
        }

	    /// <summary>
	    /// Adds up one side's speed fighter by fighter. Each enabled fighter plays a sound pitched
	    /// on the running total, shows its value, and sends a particle to that side's speed label.
	    /// Its value is added to the panel when the particle lands, then the fighter waits once
	    /// more.
	    /// </summary>
	    IEnumerator UnfoldSpeed (List<FighterController> fighters, SpeedCounterGUIController speedPanel, 
            PlayField.TeamType teamType) {
			var result = 0;

			// With TIME_BETWEEN_UNFOLDS at 0.3, the particle flies for 0.18 s.
			var particleTraversalTime = TIME_BETWEEN_UNFOLDS * 0.6f;
			var waitingTime = TIME_BETWEEN_UNFOLDS - particleTraversalTime;
            var particleDestiny = teamType == PlayField.TeamType.Visitor ? speedPanel.visitorLabel.transform.position : speedPanel.localLabel.transform.position;
            particleDestiny = UIToWorldPoint(particleDestiny, GUICamera, WorldCamera);

			// Smart pitch
            for (int i = 0; i < fighters.Count; i++) {
                var fighterController = fighters[i];
                if (!fighterController.disabled) {
                    // Pitch uses the total that includes this fighter. For example, a running 20
                    // plus speed 5 gives 1 + 25 / 50 * 0.4 = 1.2.
                    Singleton<AudioManager>.Instance.Play(AudioManager.SoundClip.AddSpeed, SOUNDS_VOLUME, CalculateRelativePitch(result + fighterController.Fighter.attributes.speed), false);
                    fighterController.ShowAttributeValue(FighterController.Attribute.SpeedLabel, true);
                    fighterController.ThrowAttributeParticle(FighterController.Attribute.SpeedLabel, particleDestiny, 
                        particleTraversalTime);
                    yield return new WaitForSeconds(particleTraversalTime);

                    var speedValue = fighterController.Fighter.attributes.speed;
                    if (teamType == PlayField.TeamType.Visitor)
                        speedPanel.AddSpeed(speedValue, 0);
                    else
                        speedPanel.AddSpeed(0, speedValue);

                    result += speedValue;

                    yield return new WaitForSeconds(particleTraversalTime);
                }
            }

            // Values are hidden only after every fighter has been counted, so all numbers stay
            // visible during the sum.
            for (int i = 0; i < fighters.Count; i++) {
                var fighterController = fighters[i];
                if (!fighterController.disabled) {
                    fighterController.HideAttributeValue(FighterController.Attribute.SpeedLabel, true);
                }
            }

            // The final yield carries the sum with Finished set, which is what UnfoldSpeedValues
            // waits for.
            yield return new IntReturn(true, result);
		}

	    /// <summary>
	    /// Mirror of ShowTokens: each enabled fighter's tokens go away with a random delay of up to
	    /// 0.2 s, covered by the final wait.
	    /// </summary>
	    IEnumerator HideTokens (List<FighterController> fighters, params FighterController.Attribute[] attributes) {
            for (int i = 0; i < fighters.Count; i++) {
                var fighterController = fighters[i];

                if (!fighterController.disabled) {
                    for (int j = 0; j < attributes.Length; j++) {
                        var attribute = attributes[j];
                        fighterController.HideAttributeToken(attribute, true, UnityEngine.Random.Range(0, 0.2f));
                    }
                }
            }

            yield return new WaitForSeconds(0.2f);
        }
        #endregion
        
        #region Attack Subphase Management
   
        
        /// <summary>
        /// Runs the attack subphase, including its counterattack, and then hands over to the
        /// Results state. It does nothing if CheckForUsefulFighters already ended the battle.
        /// </summary>
        IEnumerator StartAttackSubphase()
		{
			if(!battleEnded) {
				yield return StartCoroutine(AttackSubphase());
				yield return StartCoroutine(FinishCombatPhase());
			}
		}
		
		/// <summary>
		/// One attack round for the current mTeamAttackTurn: clear old dice and tokens, set up the
		/// bars for the roles, reset the skill manager, sum the attributes into the bars, roll and
		/// resolve, and finally start the counterattack.
		/// </summary>
		IEnumerator AttackSubphase()
		{
            var allFighters = new List<FighterController>(mVisitorUsefulFighters);
            allFighters.AddRange(mLocalUsefulFighters);

            // Not waited on; the tokens from the previous round fade while the dice containers are
            // emptied.
            StartCoroutine (HideTokens(allFighters, FighterController.Attribute.AttackLabel, FighterController.Attribute.DefenseLabel));

			// Must run before the bars are prepared so that dice left from an earlier round are
			// gone before new ones are rolled.
			yield return StartCoroutine(EmptyDiceContainers());

			PrepareDiceBars ();
            
            SkillManager.CleanUp();

            yield return StartCoroutine (ShowDiceBars ());
			ShowFightersToken ();
			yield return StartCoroutine (ResolveCombatDice ());

			// On the first call this swaps roles and calls AttackSubphase again; that nested call
			// returns here and ends.
			yield return StartCoroutine(StartCounterAttack(TIME_BETWEEN_ATTACKS));
		}
		
		/// <summary>
		/// Shows each side's role as derived from mTeamAttackTurn; exactly one side gets Attack.
		/// </summary>
		IEnumerator DisplayCombatRoles ()
		{
			var visitorRole = mTeamAttackTurn == PlayField.TeamType.Visitor ? CombatRole.Attack : CombatRole.Defense;
			var localRole = mTeamAttackTurn == PlayField.TeamType.Local ? CombatRole.Attack : CombatRole.Defense;

            yield return StartCoroutine(mCombatRoleDisplayController.Show(visitorRole, localRole));
		}

	    IEnumerator HideCombatRoles () {
	        yield return StartCoroutine(mCombatRoleDisplayController.Hide());
	    }
 
        /// <summary>
        /// Slides both bars up from 10 units below their places while the container fades from the
        /// 0 alpha set in PrepareDiceBars.
        /// </summary>
        IEnumerator ShowDiceBars ()
		{
			visitorDiceBar.gameObject.MoveFrom (visitorDiceBar.transform.position + Vector3.down * 10,
				0.3f, 0, EaseType.easeOutExpo);
			localDiceBar.gameObject.MoveFrom (localDiceBar.transform.position + Vector3.down * 10,
				0.3f, 0, EaseType.easeOutExpo);
			
			dicebarContainer.AlphaTo (1, 0.3f);
			yield return new WaitForSeconds (0.3f);
		}

		/// <summary>
		/// Each side shows the token that matches its role: Attack for the attacker and Defense for
		/// the defender. Not waited on.
		/// </summary>
		void ShowFightersToken ()
		{
			var visitorAttribute = mTeamAttackTurn == PlayField.TeamType.Visitor ? FighterController.Attribute.AttackLabel : FighterController.Attribute.DefenseLabel;
			var localAttribute = mTeamAttackTurn == PlayField.TeamType.Local ? FighterController.Attribute.AttackLabel : FighterController.Attribute.DefenseLabel;
			
			StartCoroutine(ShowTokens (mVisitorUsefulFighters, visitorAttribute));
			StartCoroutine(ShowTokens (mLocalUsefulFighters, localAttribute));
		}
		
		/// <summary>
		/// Sums attack on one side and defense on the other at the same time. Each bar then fills
		/// for a time proportional to its sum, the gained dice are highlighted, and the hit
		/// resolution starts.
		/// </summary>
		IEnumerator ResolveCombatDice ()
		{
		    // The attack tutorial text is only shown when the player attacks.
		    if (Singleton<GameManager>.Instance.IsTutorial && mTeamAttackTurn == PlayField.TeamType.Visitor) {
		        yield return StartCoroutine(TutorialAttackExplaining());
		    }

            var visitorDiceRoutine = this.StartCoroutine<IntReturn>(ResolveCombatValues(visitorDiceBar, mVisitorUsefulFighters,
                ResolveCombatRole(PlayField.TeamType.Visitor), TIME_BETWEEN_UNFOLDS, 0));
            var localDiceRoutine = this.StartCoroutine<IntReturn>(ResolveCombatValues(localDiceBar, mLocalUsefulFighters,
                ResolveCombatRole(PlayField.TeamType.Local), TIME_BETWEEN_UNFOLDS, 0));

            // Polls every 0.1 s until both summing routines report Finished.
            while (!visitorDiceRoutine.Value.Finished || !localDiceRoutine.Value.Finished) {
	            yield return new WaitForSeconds(0.1f);
	        }

			// For example, sums of 15 and 10 fill for 3 s and 2 s; the wait below is the longer
			// fill plus 1.5 s.
			var visitorFillTime = visitorDiceRoutine.Value.Value * DICE_BAR_FILL_TIME_FACTOR;
			var localFillTime = localDiceRoutine.Value.Value * DICE_BAR_FILL_TIME_FACTOR;

			StartCoroutine(visitorDiceBar.FillBar(visitorFillTime));
			StartCoroutine(localDiceBar.FillBar(localFillTime));

			var maxFillTime = Mathf.Max(visitorFillTime, localFillTime);
			yield return new WaitForSeconds(maxFillTime + 1.5f);
			yield return StartCoroutine(HighlightGainedDice(HIGHLIGHT_DICE_TIME));

			playField.ShowDiceShadow(0.3f);

			yield return StartCoroutine(HurtFighters());
		}
		
		/// <summary>
		/// Adds one side's strength when attacking, or its defense when defending, into the dice
		/// bar, one enabled fighter after another. It yields IntReturn(true, sum) at the end.
		/// </summary>
		IEnumerator ResolveCombatValues (DiceBarGUIController diceBar, List<FighterController> fighters, CombatRole role, 
            float timeBetweenUnfolds, float delay)
		{
			yield return new WaitForSeconds(delay);
			var attributeSum = 0;

			var particleDestiny = UIToWorldPoint(diceBar.AttributeSum.transform.position, GUICamera, WorldCamera);
			var particleTraversalTime = timeBetweenUnfolds * 0.6f;
			var waitingTime = timeBetweenUnfolds - particleTraversalTime;

		    // Each fighter takes the full timeBetweenUnfolds: particle flight, then adding the
		    // points, then the rest of the time.
		    foreach (var fighter in fighters) {
				if (!fighter.disabled) {
					var attributeToShow = FighterController.Attribute.AttackLabel;
					var valueToAdd = 0;
					
					if (role == CombatRole.Attack) {
						attributeToShow = FighterController.Attribute.AttackLabel;
						valueToAdd = fighter.Fighter.attributes.strength;
                        Singleton<AudioManager>.Instance.Play(AudioManager.SoundClip.AddAttack, SOUNDS_VOLUME, CalculateRelativePitch(attributeSum + valueToAdd), false);
                    } else {
						attributeToShow = FighterController.Attribute.DefenseLabel;
						valueToAdd = fighter.Fighter.attributes.defense;
                        Singleton<AudioManager>.Instance.Play(AudioManager.SoundClip.AddDefense, SOUNDS_VOLUME, CalculateRelativePitch(attributeSum + valueToAdd), false);
                    }
	                
                    fighter.ShowAttributeValue (attributeToShow, true);
					fighter.ThrowAttributeParticle (attributeToShow, particleDestiny, particleTraversalTime);

                    yield return new WaitForSeconds(particleTraversalTime);

                    attributeSum += valueToAdd;
                    diceBar.AddPoints(valueToAdd);

					yield return new WaitForSeconds(waitingTime);
				}
			}

		    // Hides the shown value and token of each counted fighter, with a fixed 0.25 s delay
		    // on the token.
		    foreach (var fighter in fighters) {
                if (!fighter.disabled) {
                    FighterController.Attribute attributeToShow;
                    if (role == CombatRole.Attack) {
                        attributeToShow = FighterController.Attribute.AttackLabel;
                    }
                    else {
                        attributeToShow = FighterController.Attribute.DefenseLabel;
                    }

                    fighter.HideAttributeValue(attributeToShow, true);
                    fighter.HideAttributeToken(attributeToShow, true, 0.25f);
                }
            }

            yield return new IntReturn(true, attributeSum);
		}

	    /// <summary>
	    /// Both bars highlight together, and this routine waits the same time.
	    /// </summary>
	    IEnumerator HighlightGainedDice (float time)
		{
			StartCoroutine(visitorDiceBar.HighlightGainedDice(time));
			StartCoroutine(localDiceBar.HighlightGainedDice(time));
			yield return new WaitForSeconds (time);
		}
		
		/// <summary>
		/// Fades a bar out and nudges it down 0.2 units over 0.3 s. StartCounterAttack reads the
		/// resulting alpha of 0 to tell that a bar is already hidden.
		/// </summary>
		IEnumerator HideDiceBar (DiceBarGUIController diceBar)
		{
			var canvasGroup = diceBar.GetComponent<CanvasGroup>();
			canvasGroup.AlphaTo (0, 0.3f);
			diceBar.gameObject.MoveTo(diceBar.transform.position + Vector3.down * 0.2f, 0.3f, 0, EaseType.easeInExpo);
			
			yield return new WaitForSeconds (0.3f);
		}
		
		/// <summary>
		/// Rolls one side's dice for a die type. A player roll waits for the roll button or a
		/// shake; the opponent's roll does not wait. The number of dice is read from that side's
		/// bar after it has been hidden.
		/// </summary>
		IEnumerator ShowDice (DieType role)
		{
            // Attack dice go to the attacking side's container and defense dice to the defending
            // side's.
            var container = mTeamAttackTurn == PlayField.TeamType.Visitor
                ? role == DieType.Attack ? visitorDiceContainer : localDiceContainer
                : role == DieType.Attack ? localDiceContainer : visitorDiceContainer;
            container.SetDiceRole(role);

		    // Tutorial text before the roll, depending on who attacks and which die type is
		    // rolled. The hand hint on the roll button starts without waiting, and HideRollButton
		    // removes it.
		    if (Singleton<GameManager>.Instance.IsTutorial) {
		        if (mTeamAttackTurn == PlayField.TeamType.Visitor) {
                    if (role == DieType.Attack) {
		                yield return StartCoroutine(TutorialYourTroopsCharge());
		                StartCoroutine(TutorialHighlightAttackButton());
		            }
                    else {
		                yield return StartCoroutine(TutorialOpponentDefenseRoll());
                    }
		        }
                else {
		            if (role == DieType.Defense) {
                        yield return StartCoroutine(TutorialPlayerDefenseRoll());
		                StartCoroutine(TutorialHighlightDefenseButton());
                    }
		        }
		    }

		    // The visitor container is the player's. The lock is set just before waiting, so only
		    // the roll button or a shake releases it.
		    DiceBarGUIController barToHide;
			if (container == visitorDiceContainer) {
				lockDiceRoll = true;
				yield return StartCoroutine(WaitForUserTouch());
				barToHide = visitorDiceBar;
			} else {
                barToHide = localDiceBar;
            }
			yield return StartCoroutine (HideDiceBar (barToHide));

			// The dice count comes from the bar that the attribute sum filled earlier.
			var diceCount = barToHide.DiceCount;

		    // In the tutorial, the thrower of the side that rolls replays one of the recorded
		    // throw lists, so the first rolls land the same way each time.
		    if (Singleton<GameManager>.Instance.isTutorial) {
		        if (mTeamAttackTurn == PlayField.TeamType.Visitor) {
		            if (role == DieType.Attack) {
                        mVisitorDiceThrower.PlayBack = true;
		                mVisitorDiceThrower.HistoryData = mPlayerTutorialAttack;
		            }
		            else {
                        mLocalDiceThrower.PlayBack = true;
		                mLocalDiceThrower.HistoryData = mOpponentTutorialDefense;
		            }
		        }
		        else {
		            if (role == DieType.Attack) {
                        mLocalDiceThrower.PlayBack = true;
                        mLocalDiceThrower.HistoryData = mOpponentTutorialAttack;
                    }
		            else {
                        mVisitorDiceThrower.PlayBack = true;
		                mVisitorDiceThrower.HistoryData = mPlayerTutorialDefense;
                    }
		        }
		    }

			// Waits for the dice to finish rolling before the skill passes in HurtFighters read
			// them.
			yield return StartCoroutine(container.RollDice(diceCount));

		    if (Singleton<GameManager>.Instance.IsTutorial) {
		        // Tutorial follow-ups: extra dice after the player's attack roll, and one extra
		        // die for the player's defense when the local container's affected-fighter count
		        // minus the defense's successful dice is at least the player's goals.
		        if (mTeamAttackTurn == PlayField.TeamType.Visitor && role == DieType.Attack) {
		            yield return StartCoroutine(TutorialGodsHaveBlessedYou(container));
		        }
		        else if (mTeamAttackTurn == PlayField.TeamType.Local && role == DieType.Defense &&
		            (localDiceContainer.CountAffectedFighters() - container.CountTotalSuccessfulDice()) >= Singleton<GameManager>.Instance.PlayerGoals) {
                        yield return StartCoroutine(TutorialHelpWithDefenseDice(container));
		        }
		    }

            yield return new WaitForSeconds(0.1f);
		}

        /// <summary>
        /// Rolls extra dice for the role's heroes. A hero must be enabled and must not carry the
        /// RedCard effect. Each hero's die comes from the configuration and DiceProvider, and it
        /// counts only when it is not null and its role matches the given role.
        /// </summary>
        IEnumerator ThrowHeroesDice (CombatRole role) {
            var heroes = GetFighters(role).FindAll(x => {
                return x.Fighter.attributes.isHero && !x.disabled && !x.HasEffect(SkillProvider.GetSkill<RedCard>());
            });

	        var activeHeroes = new List<FighterController>();

            if (heroes.Count > 0) {
                var diceContainer = GetDiceContainer(role);

                // Counts how many of each die to roll. For example, two heroes that share one
                // attack die give that die a count of 2 and a single RollDice call.
                var diceAmount = new Dictionary<DieController3d, int>();
                for (int i = 0; i < heroes.Count; i++) {
                    var currentHero = heroes[i];
                    var dieID = Configuration.Instance.HeroesTrainingCost.GetDieID(currentHero.Fighter.id);
                    var heroDie = DiceProvider.GetDie(dieID);
                    // A hero whose die is missing or made for the other role shows nothing and is
                    // not puffed.
                    if (heroDie != null && heroDie.Role == role) {
                        if (!diceAmount.ContainsKey(heroDie)) {
                            diceAmount.Add(heroDie, 0);
                        }

                        diceAmount[heroDie]++;
                        currentHero.ShowDie(heroDie, 0.7f);
                        activeHeroes.Add(currentHero);
                    }
                }

                // The 0.7 s wait matches the die display time, then the shown dice puff away just
                // before the real roll.
                if (diceAmount.Count > 0) {
                    yield return new WaitForSeconds(0.7f);
                    for (int i = 0; i < activeHeroes.Count; i++) {
                        activeHeroes[i].PuffDie();
                    }

                    yield return StartCoroutine(diceContainer.RollDice(diceAmount));
                }
            }
		}

	    /// <summary>
	    /// Shows the roll button and waits until lockDiceRoll is cleared. The gyroscope is on only
	    /// during the wait, so Update only tests shakes while a roll is pending.
	    /// </summary>
	    IEnumerator WaitForUserTouch()
	    {
		    if (SystemInfo.supportsGyroscope)
		    {
			    Input.gyro.enabled = true;
			    checkDeviceShake = true;
		    }
		    
	        yield return StartCoroutine(ShowRollButton());
		    // Polls every 0.1 s; OnUserAcceptRoll and Update both clear the flag.
		    while (lockDiceRoll)
			    yield return new WaitForSeconds(0.1f);
		    if (SystemInfo.supportsGyroscope)
		    {
			    Input.gyro.enabled = false;
			    checkDeviceShake = false;
		    }

		    yield return StartCoroutine(HideRollButton());
		}
		
		/// <summary>
		/// Sets the button up for the player's role: Attack when the visitor attacks, else Defense.
		/// </summary>
		IEnumerator ShowRollButton () {
			var playerRole = mTeamAttackTurn == PlayField.TeamType.Visitor ? CombatRole.Attack : CombatRole.Defense;
            RollDiceButton.Setup(playerRole);
            // HideRollButton leaves the button scaled to 0.1, so its scale goes back to one before
            // ScaleFrom grows it again.
            RollDiceButton.transform.localScale = Vector3.one;
			RollDiceButton.gameObject.SetActive(true);
			RollDiceButton.gameObject.ScaleFrom (Vector3.one * 0.1f, 0.3f, 0, EaseType.easeOutBack);
			yield return new WaitForSeconds (0.3f);
		}
		
		/// <summary>
		/// The button is deactivated only after its 0.3 s shrink, so the shrink is visible.
		/// </summary>
		IEnumerator HideRollButton () {
            RollDiceButton.gameObject.ScaleTo(Vector3.one * 0.1f, 0.3f, 0, EaseType.easeInBack);
		    if (Singleton<GameManager>.Instance.IsTutorial) {
                TutorialPanel.Instance.HideHand();
		    }
			yield return new WaitForSeconds (0.3f);
			RollDiceButton.gameObject.SetActive (false);
		}
		
		/// <summary>
		/// Roll button callback; it releases the WaitForUserTouch loop.
		/// </summary>
		public void OnUserAcceptRoll() {
			lockDiceRoll = false;
		}

	    /// <summary>
	    /// Hit resolution for one round: the attack roll and attack hero dice, each followed by a
	    /// first skill pass. Depending on attack skills, the defense roll and defense hero dice
	    /// follow, then second passes and effect application for attack and then defense, and
	    /// finally a sound for the outcome.
	    /// </summary>
	    IEnumerator HurtFighters() {
	        var attackContainer = GetDiceContainer(CombatRole.Attack);
            var defenseContainer = GetDiceContainer(CombatRole.Defense);

            // A copy of the defending fighters without those at zero or lower health, used for the
            // skill checks below.
            var defenseFighters = new List<FighterController>(GetFighters(CombatRole.Defense));
            defenseFighters.RemoveAll(x => x.Fighter.attributes.health <= 0);
            
            // The attacker always rolls
            yield return StartCoroutine(ShowDice(DieType.Attack));
        
            // The first skill pass reads the fresh attack roll before unsuccessful dice are
            // cleared.
            yield return StartCoroutine(SkillManager.TriggerFirstPass(CombatRole.Attack));
		    
            attackContainer.ClearUnsuccessfulDice();
		    // Time allowed for cleared dice to animate out: one spawn time plus two spawn offsets.
		    var clearDiceTime = DiceContainerController.DICE_SPAWN_TIME + DiceContainerController.DICE_SPAWN_TIME_OFFSET * 2;
		    yield return new WaitForSeconds(clearDiceTime);

            // Hero dice are rolled after the plain dice are cleared, then the first pass runs
            // again so it sees them.
            yield return StartCoroutine(ThrowHeroesDice(CombatRole.Attack));
            yield return StartCoroutine(SkillManager.TriggerFirstPass(CombatRole.Attack));

            yield return new WaitForSeconds(1.0f);

		    attackContainer.ClearUnsuccessfulDice();
            yield return new WaitForSeconds(clearDiceTime);
            
            // Three places can hold an attack skill: a defending fighter's effects, the defending
            // side's skill bar, and the attack dice.
            var attackSkills = SkillProvider.AttackSkills.ToArray();
            var attackSkill = SkillProvider.GetSkill<Attack>();
            var defenseFighterHasAnyAttackEffect = defenseFighters.Find(x => x.HasAnyEffect(attackSkills)) != null;
            var combatHasAnyAttackEffect = GetEffects(CombatRole.Defense).ContainsAny(attackSkills);
            var attackDiceHasAnyAttackSkill = attackContainer.HasAnyDice(attackSkills);
            // If no attacking fighter has skills, the attack failed, we don't need the defense dice roll
            if (!defenseFighterHasAnyAttackEffect && !combatHasAnyAttackEffect && !attackDiceHasAnyAttackSkill) {
                var localization = Configuration.Instance.Localization;
                var notificationID = mTeamAttackTurn == PlayField.TeamType.Visitor ? Notifications.ATTACK_FAILED : Notifications.OPPONENT_ATTACK_FAILED;
                var notification = localization.GetText(notificationID);
                Notifications.Instance.ShowNotification(notification);
            }
            else {
                // With TotalDomination on the defending side's skill bar, the defense gets neither
                // a roll nor hero dice, but the second passes and effects still run.
                var totalDominationPresent = GetEffects(CombatRole.Defense).Contains(SkillProvider.GetSkill<TotalDomination>());
                if (!totalDominationPresent) {
                    // Looks only for the Attack skill itself, not for any attack skill, when
                    // deciding whether the defense rolls.
                    var fighterHasAttackSkill = defenseFighters.Find(x => x.HasEffect(attackSkill));
                    var dicePresent = attackContainer.HasDice(attackSkill);
                    // If a fighter has attack skill, he will always boost defense dice
                    if (fighterHasAttackSkill != null || dicePresent) {
                        yield return StartCoroutine(ShowDice(DieType.Defense));
                        yield return StartCoroutine(SkillManager.TriggerFirstPass(CombatRole.Defense));

                        defenseContainer.ClearUnsuccessfulDice();
                        yield return new WaitForSeconds(clearDiceTime);
                    }
                    // Otherwise, take away the defense dice
                    else {
                        // When the defense does not roll, its bar is hidden here;
                        // StartCounterAttack then sees alpha 0 and does not hide it a second time.
                        var defenseDiceBar = (mTeamAttackTurn == PlayField.TeamType.Visitor) ? localDiceBar : visitorDiceBar;
                        yield return StartCoroutine(HideDiceBar(defenseDiceBar));
                    }

                    // Checked again because the defense roll and its first skill pass can change
                    // effects and dice.
                    defenseFighterHasAnyAttackEffect = defenseFighters.Find(x => x.HasAnyEffect(attackSkills)) != null;
                    combatHasAnyAttackEffect = GetEffects(CombatRole.Defense).ContainsAny(attackSkills);
                    attackDiceHasAnyAttackSkill = attackContainer.HasAnyDice(attackSkills);
                    // If a attack skill exists, the defense player can roll its heroes
                    if (defenseFighterHasAnyAttackEffect || combatHasAnyAttackEffect
                       || attackDiceHasAnyAttackSkill) {
                        yield return StartCoroutine(ThrowHeroesDice(CombatRole.Defense));
                        yield return StartCoroutine(SkillManager.TriggerFirstPass(CombatRole.Defense));
                        defenseContainer.ClearUnsuccessfulDice();
                        yield return new WaitForSeconds(clearDiceTime);
                    }
                }
                
                // Second passes and effect application run attack first, then defense, each waited
                // on before the next.
                yield return StartCoroutine(SkillManager.TriggerSecondPass(CombatRole.Attack));
                yield return StartCoroutine(SkillManager.TriggerSecondPass(CombatRole.Defense));

                yield return StartCoroutine(SkillManager.ApplyEffect(CombatRole.Attack));
                yield return StartCoroutine(SkillManager.ApplyEffect(CombatRole.Defense));
            }
            
            AudioManager.SoundClip clip;

            // Uses the full defending list, unlike defenseFighters, together with the defending
            // side's skill bar. Whether the Attack skill is still present picks which of the two
            // clips plays, depending on which side attacks.
            var fighterHasAttackSkillAfterDominion = GetFighters(CombatRole.Defense).Find(x => x.HasEffect(attackSkill));
            if (fighterHasAttackSkillAfterDominion != null ||
                GetEffects(CombatRole.Defense).Contains(attackSkill)) {
                clip = mTeamAttackTurn == PlayField.TeamType.Visitor ? 
                    AudioManager.SoundClip.VisitorDefendsPoints : AudioManager.SoundClip.LocalDefendsPoint;
            }
            else {
                clip = mTeamAttackTurn == PlayField.TeamType.Local ? 
                    AudioManager.SoundClip.VisitorDefendsPoints : AudioManager.SoundClip.LocalDefendsPoint;
            }
            Singleton<AudioManager>.Instance.Play(clip, 1f, 1f, false);

		    // The tutorial follow-up appears only after the player's own attack.
		    if (Singleton<GameManager>.Instance.IsTutorial && mTeamAttackTurn == PlayField.TeamType.Visitor) {
		        yield return StartCoroutine(TutorialYouDidntFinishThem());
		    }

            yield return true;
        }

	    /// <summary>
	    /// The first call waits, hides the defense bar if it still shows, flips mTeamAttackTurn
	    /// and, if the new attacker has an enabled fighter, announces the roles and runs
	    /// AttackSubphase again. The nested call lands in the else branch and only waits.
	    /// </summary>
	    IEnumerator StartCounterAttack (float delay)
		{
			if (!mCounterAttackDone) {
                yield return new WaitForSeconds (delay);
                var defenseDiceBar = (mTeamAttackTurn == PlayField.TeamType.Visitor) ? localDiceBar : visitorDiceBar;
                // Alpha 0 means ShowDice or HurtFighters already hid this bar.
                if (defenseDiceBar.gameObject.GetSafeComponent<CanvasGroup>().alpha != 0) {
                    yield return StartCoroutine (HideDiceBar (defenseDiceBar));
                }
                
                // Set before the nested AttackSubphase so that the StartCounterAttack inside it
                // does not swap roles a second time.
                mCounterAttackDone = true;
				if (mTeamAttackTurn == PlayField.TeamType.Visitor) {
					mTeamAttackTurn = PlayField.TeamType.Local;
				} else {
					mTeamAttackTurn = PlayField.TeamType.Visitor;
				}

				var attackerFighters = (mTeamAttackTurn == PlayField.TeamType.Visitor) ? mVisitorUsefulFighters : mLocalUsefulFighters;
				// With no enabled attacker after the swap, no counterattack happens and control
				// returns to StartAttackSubphase, which sets the Results state.
				if (CheckForEnabledFighters(attackerFighters))
                {
                    yield return new WaitForSeconds(delay);

                    playField.ShowDiceShadow(0.3f);
					yield return StartCoroutine (DisplayCombatRoles ());
					yield return new WaitForSeconds (COMBAT_ROLE_DISPLAY_TIME);
					playField.HideDiceShadow (0.3f);

				    yield return StartCoroutine(HideCombatRoles());

                    yield return StartCoroutine(AttackSubphase());
				}
			}
			else {
			    if (Singleton<GameManager>.Instance.IsTutorial) {
			        yield return StartCoroutine(TutorialYouWon());
			    }

			    yield return new WaitForSeconds(delay);
			}
        }
		
		/// <summary>
		/// Switching GameManager to Results also raises OnManagerStateStarts here, which fades the
		/// combat panel out.
		/// </summary>
		IEnumerator FinishCombatPhase()
		{
			Singleton<GameManager>.Instance.SetState(GameManager.State.Results);
			yield return true;
		}

		/// <summary>
		/// True as soon as one fighter is not disabled; an empty list gives false.
		/// </summary>
		bool CheckForEnabledFighters(List<FighterController> fighters)
		{
			var fightersEnabled = false;

			foreach (var fighterController in fighters) {
				if (!fighterController.disabled) {
					fightersEnabled = true;
					break;
				}
			}
			
			return fightersEnabled;
		}

		/// <summary>
		/// Whether dice existed is read before clearing, so the wait for their removal happens only
		/// when something was actually on the field.
		/// </summary>
		IEnumerator EmptyDiceContainers()
		{
			var visitorHadDice = visitorDiceContainer.HasDice();
			var localHadDice = localDiceContainer.HasDice ();

			visitorDiceContainer.Clear();
			localDiceContainer.Clear();
			playField.HideDiceShadow(0.3f);

			if (visitorHadDice || localHadDice) {
				yield return new WaitForSeconds (DiceContainerController.DICE_SPAWN_TIME + DiceContainerController.DICE_SPAWN_TIME_OFFSET);
			}
		}
		
		/// <summary>
		/// Resets both bars and gives them their roles for the current attacker. Alpha is set to 0
		/// so that ShowDiceBars fades them in.
		/// </summary>
		void PrepareDiceBars()
		{
			dicebarContainer.alpha = 0;
			visitorDiceBar.CleanUp();
			localDiceBar.CleanUp();
			if (mTeamAttackTurn == PlayField.TeamType.Visitor) {
				visitorDiceBar.SetAttacker();
				localDiceBar.SetDefender();
			} else {
				visitorDiceBar.SetDefender();
				localDiceBar.SetAttacker();
			}
		}

		/// <summary>
		/// Attack for the side named in mTeamAttackTurn, Defense for the other.
		/// </summary>
		CombatRole ResolveCombatRole(PlayField.TeamType teamType)
		{
			var role = CombatRole.Defense;
			if (teamType == mTeamAttackTurn) {
				role = CombatRole.Attack;
			}
			return role;
		}

	    /// <summary>
	    /// Maps an attribute sum linearly onto pitch. The result is not clamped: a sum of 25 gives
	    /// 1.2, 50 gives 1.4 and 75 gives 1.6.
	    /// </summary>
	    float CalculateRelativePitch(float attributeSum)
	    {
			float maxValue = 50;
			float maxResult = ATTRIBUTE_MAX_PITCH - 1;
			return (1 + (attributeSum / maxValue * maxResult));
		}

        /// <summary>
        /// Each tutorial routine follows one pattern: show the panel with a callback that sets
        /// done, then wait until the callback has run.
        /// </summary>
        IEnumerator TutorialSpeedExplaining() {
            var done = false;

            yield return
                StartCoroutine(TutorialPanel.Instance.ShowTutorial(true, false, () => { done = true; }, SPEED_EXPLAINING));
            yield return new WaitUntil(() => done == true);
        }

        IEnumerator TutorialWeAreFaster() {
            var done = false;

            yield return
                StartCoroutine(TutorialPanel.Instance.ShowTutorial(true, false, () => { done = true; }, WE_ARE_FASTER));
            yield return new WaitUntil(() => done == true);
        }

        IEnumerator TutorialAttackExplaining() {
            var done = false;

            yield return
                StartCoroutine(TutorialPanel.Instance.ShowTutorial(true, false, () => { done = true; }, ATTACK_EXPLAINING));
            yield return new WaitUntil(() => done == true);
        }

        IEnumerator TutorialYourTroopsCharge() {
            var done = false;

            yield return
                StartCoroutine(TutorialPanel.Instance.ShowTutorial(true, false, () => { done = true; }, YOUR_TROOPS_CHARGE));
            yield return new WaitUntil(() => done == true);
        }

        /// <summary>
        /// Points the tutorial hand at the roll button; HideRollButton hides it again.
        /// </summary>
        IEnumerator TutorialHighlightAttackButton() {
            TutorialPanel.Instance.ShowHand(RollDiceButton.transform.position);
            yield return null;
        }

        /// <summary>
        /// After the blessing text, the player's thrower stops replaying, then the container rolls
        /// again with arguments 0 and goddessDice (2).
        /// </summary>
        IEnumerator TutorialGodsHaveBlessedYou(DiceContainerController container) {
            const int goddessDice = 2;
            var coachSpeech = GODS_HAVE_BLESSED_YOU;

            var done = false;

            yield return
                StartCoroutine(TutorialPanel.Instance.ShowTutorial(true, false, () => { done = true; }, coachSpeech));
            yield return new WaitUntil(() => done == true);

            mVisitorDiceThrower.PlayBack = false;

            yield return StartCoroutine(container.RollDice(0, goddessDice));
        }

        /// <summary>
        /// Passes both keys of PATIENCE_KID to one ShowTutorial call.
        /// </summary>
        IEnumerator TutorialOpponentDefenseRoll() {
            var done = false;

            yield return
                StartCoroutine(TutorialPanel.Instance.ShowTutorial(true, false, () => { done = true; }, PATIENCE_KID));
            yield return new WaitUntil(() => done == true);
        }

        IEnumerator TutorialYouDidntFinishThem() {
            var done = false;

            yield return
                StartCoroutine(TutorialPanel.Instance.ShowTutorial(true, false, () => { done = true; }, YOU_DIDNT_FINISH_THEM));
            yield return new WaitUntil(() => done == true);
        }

        IEnumerator TutorialPlayerDefenseRoll() {
            var done = false;

            yield return
                StartCoroutine(TutorialPanel.Instance.ShowTutorial(true, false, () => { done = true; }, BUCKLE_UP));
            yield return new WaitUntil(() => done == true);
        }

        IEnumerator TutorialHighlightDefenseButton() {
            TutorialPanel.Instance.ShowHand(RollDiceButton.transform.position);
            yield return null;
        }

        /// <summary>
        /// Rolls the defense container again with arguments 0 and 1.
        /// </summary>
        IEnumerator TutorialHelpWithDefenseDice(DiceContainerController container) {
            yield return StartCoroutine(container.RollDice(0, 1));
        }

        /// <summary>
        /// Shown after the counterattack round in the tutorial, before the final delay.
        /// </summary>
        IEnumerator TutorialYouWon() {
            var done = false;

            yield return
                StartCoroutine(TutorialPanel.Instance.ShowTutorial(true, false, () => { done = true; }, YOU_WON));
            yield return new WaitUntil(() => done == true);
        }

		#endregion
		
	}
}
