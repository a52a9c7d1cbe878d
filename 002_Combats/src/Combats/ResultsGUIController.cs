/*
 * Shows the end-of-battle results panel. When the GameManager enters the Results state, it loads
 * the opponent's avatar and calls BattleEnded. The panel itself is built only when the manager's
 * OnBattleFinished event fires. DeployPanel then reads goals, loot and bonuses from the
 * GameManager, picks the victory, defeat or draw colors, texts and sound, and animates the panel
 * and background shade in. A victory also starts a fireworks loop. The two button methods load the
 * configured scene names.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

namespace Combats
{
	public class ResultsGUIController : MonoBehaviour
	{
		public Camera diceCamera;

		// ------------------------------------------
		// GUI configuration
		// ------------------------------------------
		[Header("App flow")]
		public string sceneToLoadOnReturnToVillage;
		/// <summary>
		/// This scene name is loaded by PlayAgain, and the one above by GoToVillage.
		/// </summary>
		public string sceneToLoadOnPlayAgain;
		
		// ------------------------------------------
		// GUI Stuff
		// ------------------------------------------
		[Header("GUI Stuff")]
		public RectTransform panel;
		public CanvasGroup panelContainer;
		public Text playerName;
		public Text opponentName;

		// Plate on middle
		public Text resultTitleLabel;
		public Text lootLabel;
		public Text userGoalsLabel;
		public Text opponentGoalsLabel;
		public Image playerLaurelWreath;
		public Image opponentLaurelWreath;
		
		// Plate on the right
		public AvatarController OpponentAvatar;
		public Text GoldLabel;
		public GameObject MaxGoldIndicator;
		public Text CupsLabel;
		public CanvasGroup backgroundShade;
		public RectTransform CombatAgainButton;
		public Camera GUICamera;

		// ------------------------------------------
		// Visuals and Rankings
		// ------------------------------------------
		[Header("Visual Data")]
		public RankingVisualData RankingVisuals;

		// ------------------------------------------
		// GUI bonus panel
		// ------------------------------------------
		[Header("GUI Bonus Panel")]
		public RectTransform bonusPanel;
		public Text bonusLabel;
		/// <summary>
		/// This localization key is appended after the bonus percentage in the bonus label.
		/// </summary>
		public string bonusTitle = "350.text.extra.reward";

		public RectTransform GoldBonusPanel;
		public Text bonusGoldLabel;

		public RectTransform ShieldsBonusPanel;
		public Text bonusShieldsLabel;

		public UnityEngine.UI.Image Shield;
		public UnityEngine.UI.Text Rank;
		public UnityEngine.UI.Outline RankLevelOutline;

		// ------------------------------------------
		// Colors
		// ------------------------------------------
		[Header("Colors")]
		public Color victoryColor;
		public Color drawColor;
		public Color defeatColor;

		// ------------------------------------------
		// Particles
		// ------------------------------------------
		[Header("Particles")]
		public float minSpawnDifference = 0.3f;
		/// <summary>
		/// Fireworks are repositioned after a random wait between minSpawnDifference and
		/// maxSpawnDifference seconds.
		/// </summary>
		public float maxSpawnDifference = 1f;
		
		// ------------------------------------------
		// Constants
		// ------------------------------------------
		public static string VICTORY_LEGEND = "300.text.victory";
		public static string DEFEAT_LEGEND = "300.text.defeat";
		public static string DRAW_LEGEND = "300.text.draw";
		public static string LOOT_EARNED = "300.text.loot.earned";
		public static string LOOT_LOST = "300.text.loot.lost";
		
		// Animation Configuration
		public static float SHOW_TIME = 0.5f;				// in Seconds
		/// <summary>
		/// The background shade fades up to this alpha, not to full opacity.
		/// </summary>
		public static float BACKGROUND_OPACITY = 0.85f;		

		// ------------------------------------------
		// Unity Methods
		// ------------------------------------------
		void Awake()
		{
			Singleton<GameManager>.Instance.OnStateStarts += OnManagerStateStarts;
			// The two scores passed by this event are ignored. DeployPanel reads the goals from
			// the GameManager instead.
			Singleton<GameManager>.Instance.OnBattleFinished.AddListener(OnBattleEnded);
			
			backgroundShade.alpha = 0f;
			// The panel and both wreaths stay hidden until the battle-finished event arrives.
			panel.gameObject.SetActive(false);
			playerLaurelWreath.gameObject.SetActive(false);
			opponentLaurelWreath.gameObject.SetActive(false);
		}

		// ------------------------------------------
		// Public Methods
		// ------------------------------------------
		public void OnManagerStateStarts(GameManager.State state)
		{
			if (state == GameManager.State.Results){
				OnActivation();
			}
		}
		
		public void OnActivation()
		{
			OpponentAvatar.LoadAvatar(Singleton<GameManager>.Instance.CurrentOpponent.id);
			// Nothing is shown here. The panel appears only in response to OnBattleFinished.
			NotifyGameManager();
		}

		public void NotifyGameManager()
		{
			Singleton<GameManager>.Instance.BattleEnded();
		}

		public void GoToVillage()
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene(sceneToLoadOnReturnToVillage);
		}

		public void PlayAgain()
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene(sceneToLoadOnPlayAgain);
		}
		
		// ------------------------------------------
		// Listener Methods
		// ------------------------------------------
		#region Listeners
		void OnBattleEnded(int localScore, int visitorScore)
		{
			DeployPanel();
		}
		#endregion

		// ------------------------------------------
		// Panel Configuration Methods
		// ------------------------------------------
		void DeployPanel()
		{
			// Returns the screen sleep timeout to the device's own setting.
			Screen.sleepTimeout = SleepTimeout.SystemSetting;

			panel.gameObject.SetActive(true);

			int userGoals = Singleton<GameManager>.Instance.PlayerGoals;
			int opponentGoals = Singleton<GameManager>.Instance.OpponentGoals;
			User player = Singleton<GameManager>.Instance.Player;
			User opponent = Singleton<GameManager>.Instance.CurrentOpponent;

			playerName.text = player.name;
			opponentName.text = opponent.name;
			userGoalsLabel.text = userGoals.ToString();
			opponentGoalsLabel.text = opponentGoals.ToString();
			
			Singleton<AudioManager>.Instance.StopSoundByType(AudioManager.SoundClip.Combat, true);
			
			// More goals is a victory, fewer is a defeat, and equal is a draw. A draw uses the
			// "loot earned" text but lights no wreath.
			if (userGoals > opponentGoals){
				Singleton<AudioManager>.Instance.Play(AudioManager.SoundClip.Victory, 1f, 1f);
				
				lootLabel.color = victoryColor;
				resultTitleLabel.color = victoryColor;
				resultTitleLabel.text = Singleton<Configuration>.Instance.Localization.GetText(VICTORY_LEGEND);
				playerLaurelWreath.gameObject.SetActive(true);
				lootLabel.text = Singleton<Configuration>.Instance.Localization.GetText(LOOT_EARNED);
				
				// Fireworks start only on a victory, after SHOW_TIME seconds.
				StartCoroutine(LaunchFireworks(SHOW_TIME));
				
			} else if (userGoals < opponentGoals){
				Singleton<AudioManager>.Instance.Play(AudioManager.SoundClip.Defeat, 1f, 1f);
				
				lootLabel.color = defeatColor;
				resultTitleLabel.color = defeatColor;
				resultTitleLabel.text = Singleton<Configuration>.Instance.Localization.GetText(DEFEAT_LEGEND);
				opponentLaurelWreath.gameObject.SetActive(true);
				lootLabel.text = Singleton<Configuration>.Instance.Localization.GetText(LOOT_LOST);

			} else { 
				Singleton<AudioManager>.Instance.Play(AudioManager.SoundClip.Draw, 1f, 1f);
				
				lootLabel.color = drawColor;
				resultTitleLabel.color = drawColor;
				resultTitleLabel.text = Singleton<Configuration>.Instance.Localization.GetText(DRAW_LEGEND);
				lootLabel.text = Singleton<Configuration>.Instance.Localization.GetText(LOOT_EARNED);
			}
			
			// The gold shown includes the bonus: a loot of 100 plus a bonus of 20 shows 120.
			GoldLabel.text = (Singleton<GameManager>.Instance.GoldLoot + Singleton<GameManager>.Instance.BonusGold).ToString();
			// The cap indicator compares loot plus stored gold, without the bonus, against the
			// cap. For example, 950 stored plus 60 loot against a cap of 1000 shows it.
			MaxGoldIndicator.SetActive((Singleton<GameManager>.Instance.GoldLoot + Singleton<Cache>.Instance.User.GoldStored) >= Singleton<Configuration>.Instance.PlayerMaxGoldCap);
			CupsLabel.text = Singleton<GameManager>.Instance.CupsLoot.ToString();
			
			SetupExtraLootPanel();
			
			if(Singleton<GameManager>.Instance.IsTutorial)
			{
				// The Combat Again button is hidden in the tutorial.
				CombatAgainButton.gameObject.SetActive(false);
			}

			// Animate pop up
			panelContainer.gameObject.MoveFrom(panelContainer.transform.position + Vector3.up * 3f, 0.5f, 0, EaseType.easeOutBack);
			panelContainer.alpha = 0f;
			panelContainer.AlphaTo(1f, 0.5f);
			ShadowFadeIn();
		}
		
		IEnumerator LaunchFireworks(float delay)
		{
			ParticleSystem fireworks;
			yield return new WaitForSeconds(delay);
			
			// The loop keeps moving a fireworks system for as long as the manager returns one, and
			// stops once it returns null.
			fireworks = Singleton<ParticleSystemManager>.Instance.GetSystem(ParticleSystemManager.CombatParticles.Fireworks);
			
			while (fireworks != null)
			{
				// Picks a random point inside the GUI camera's viewport, converts it to world
				// space, and pushes it 2 units along the camera's forward axis.
				Vector3 fireworksPosition = new Vector3(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), 0f);
				fireworksPosition = GUICamera.ViewportToWorldPoint(fireworksPosition);
				fireworksPosition +=  GUICamera.transform.forward * 2f;
				
				fireworks.transform.position = fireworksPosition;
				
				yield return new WaitForSeconds(UnityEngine.Random.Range(minSpawnDifference, maxSpawnDifference));
				fireworks = Singleton<ParticleSystemManager>.Instance.GetSystem(ParticleSystemManager.CombatParticles.Fireworks);
			}
		}

		void SetupExtraLootPanel()
		{
			int bonusGold = Singleton<GameManager>.Instance.BonusGold;
			int bonusGems = Singleton<GameManager>.Instance.BonusGems;

			// The bonus panel appears if either bonus is positive, and each sub-panel shows only
			// its own positive bonus.
			if (bonusGold > 0 || bonusGems > 0)
			{
				bonusPanel.gameObject.SetActive(true);

				GoldBonusPanel.gameObject.SetActive(bonusGold > 0);
				ShieldsBonusPanel.gameObject.SetActive(bonusGems > 0);

				if (bonusGold > 0)
				{
					bonusGoldLabel.text = Singleton<GameManager>.Instance.BonusGold.ToString();
				}

				if (bonusGems > 0)
				{
					bonusShieldsLabel.text = Singleton<GameManager>.Instance.BonusGems.ToString();
				}

				User user = Singleton<GameManager>.Instance.Player;
				// The rank shield sprite and colors come from the ranking class, and the level is
				// written in Roman numerals.
				Shield.overrideSprite = RankingVisuals.GetSprite(user.rankingClass);
				Rank.text = StringUtils.ArabicToRoman(user.rankingLevel);
				Rank.color = RankingVisuals.GetColor(user.rankingClass);
				RankLevelOutline.effectColor = RankingVisuals.GetShadow(user.rankingClass);

				// Builds the label from the percentage, a "% " separator and the localized title,
				// so a bonus of 10 reads "10% " followed by the text.
				bonusLabel.text = Singleton<GameManager>.Instance.BonusPercentage.ToString() + "% " + Singleton<Configuration>.Instance.Localization.GetText(bonusTitle);
			} else {
				bonusPanel.gameObject.SetActive(false);
			}
		}

		void ShadowFadeIn()
		{
			// Fades the shade from 0 to BACKGROUND_OPACITY over SHOW_TIME through
			// ShadeFadeInOnUpdate, called by name.
			iTween.ValueTo(gameObject, iTween.Hash(	"from", 0f,
			                                       	"to", BACKGROUND_OPACITY,
			                                       	"time", SHOW_TIME,
			                                       	"onupdate", "ShadeFadeInOnUpdate"));
		}

		void ShadeFadeInOnUpdate(float value)
		{
			backgroundShade.alpha = value;
		}
	}
	
}
