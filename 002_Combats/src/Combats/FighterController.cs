/*
 * Drives the on-screen view of one combat fighter. Initialize records each child sprite's and
 * text's starting color and sorting order once. Setup then binds a Fighter, picks rank and team
 * sprites, and turns dragging on only for allied fighters. Combat code calls the token, die, fade
 * and damage methods, which animate through iTween; Hurt also lowers the bound Fighter's health.
 * Sorting order follows world y and is raised while a fighter is dragged. Skill effects live in a
 * plain list that callers query and edit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System;

namespace Combats
{
	public class FighterController : MonoBehaviour
	{
		public FighterVisualData VisualData;

        /// <summary>
        /// Set true by Disable and cleared again each time the component is enabled.
        /// </summary>
        public bool disabled;

        [Header("Parts")]
        public SpriteRenderer Medal;
		public SpriteRenderer Avatar;
		public GameObject HeroAvatarContainer;
		public SpriteRenderer HeroHead;
		public SpriteRenderer HeroTorso;
		public TextMesh Name;
		public AttributeTokenController Speed;
		public AttributeTokenController Attack;
		public AttributeTokenController Defense;
		public CombatsHealthBar HealthBar;
		public GameObject TrainingMark;
		public SpriteRenderer HeroDie;
		
		private string playerId;
		private PlayField.TeamType teamType;
		private Fighter fighter;
		private bool initialized;
        static public Color32 whiteColor = new Color32(255, 255, 255, 255);
        static public Color32 visitorColor = new Color32(255, 255, 255, 255);
        static public Color32 localColor = new Color32(205, 75, 181, 255);
        static public Color32 attackColor = new Color32(189, 65, 65, 255);
        static public Color32 defenseColor = new Color32(58, 148, 77, 255);
        static public Color32 disableColor = new Color32(124, 124, 124, 255);
        static public Color32 textNoHealthColor = new Color32(255, 000, 000, 255);
		private Color[] textsColors;
		private ParticleSystem glow;
		private SpriteRenderer[] mSpriteRenderers;
		/// <summary>
		/// These arrays line up index for index with mSpriteRenderers and are filled once in
		/// Initialize. Later sorting offsets and fades start from these values.
		/// </summary>
		private int[] mSpriteOriginalSortingOrder;
		private Color[] mSpriteOriginalColor;
		private TextMesh[] mTextMeshes;
		private int[] mTextMeshesOriginalSortingOrder;
		private DraggableFighter mDraggableFighter;
		/// <summary>
		/// Resting pose of the die sprite, recorded in Initialize. ShowDie animates toward it, and
		/// PuffDie and HideDie snap back to it.
		/// </summary>
		private Vector3 mHeroDiceOriginalLocalPosition;
		private Vector3 mHeroDiceOriginalScale;
		/// <summary>
		/// The die last passed to ShowDie; PuffDie uses its Role to pick the puff particle.
		/// </summary>
		private DieController3d mHeroDie;

		[Header("Skills")]
		[SerializeField]
		private List<SkillEffect> mSkillsApplied = new List<SkillEffect>();

		/// <summary>
		/// DropDown stops any tween with this name before it starts the drop.
		/// </summary>
		static public string BLINKING_TWEEN_NAME = "blinking";

		public enum Attribute
		{
			Health, AttackLabel, DefenseLabel, SpeedLabel, Name
		}

		public String Id
		{
			get { return fighter.id; }
		}

		public String UserId
		{
			get { return playerId; }
		}

		public Fighter Fighter
		{
			get { return fighter; }
		}

		void Awake()
		{
			Initialize();
		}

		void OnEnable()
		{
			disabled = false;
		}

		/// <summary>
		/// The initialized flag makes the body run once, though Awake, SetFighter and SetHealth all
		/// call this. The true argument includes inactive children, so hidden parts are recorded
		/// too.
		/// </summary>
		public void Initialize()
		{
			if (!initialized)
			{
				iTween.Init(gameObject);
				iTween.Init(HeroDie.gameObject);
				mHeroDiceOriginalLocalPosition = HeroDie.transform.localPosition;
				mHeroDiceOriginalScale = HeroDie.transform.localScale;

				mSpriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);
				mSpriteOriginalColor = new Color[mSpriteRenderers.Length];
				mSpriteOriginalSortingOrder = new int[mSpriteRenderers.Length];
				for(int i = 0; i < mSpriteRenderers.Length; i++)
				{
					mSpriteOriginalColor[i] = mSpriteRenderers[i].color;
					mSpriteOriginalSortingOrder[i] = mSpriteRenderers[i].sortingOrder;
				}

				mTextMeshes = GetComponentsInChildren<TextMesh>(true);
				mTextMeshesOriginalSortingOrder = new int[mTextMeshes.Length];
				for(int i = 0; i < mTextMeshes.Length; i++)
				{
					// TextMesh has no sorting order of its own, so it is read from the Renderer on
					// the same object.
					mTextMeshesOriginalSortingOrder[i] = mTextMeshes[i].gameObject.GetSafeComponent<Renderer>().sortingOrder;
				}

				UpdateOrderInLayer();

				initialized = true;
				mDraggableFighter = GetComponent<DraggableFighter>();
				mDraggableFighter.OnBeginDrag.AddListener(OnBeginDrag);
				mDraggableFighter.OnEndDrag.AddListener(OnEndDrag);
				// A cancelled drag is handled the same way as a finished one, so the order is
				// reset to the slot's y.
				mDraggableFighter.OnCancelDrag.AddListener(OnEndDrag);
			}
		}

		/// <summary>
		/// SetFighter must run before LoadResources, which reads this.fighter. If the Cache lookup
		/// finds no fighter with this id, dragging stays enabled but no fighter is handed to it.
		/// </summary>
		public void Setup(string userId, Fighter fighter, PlayField.TeamType teamType)
		{
			playerId = userId;
			this.teamType = teamType;
			SetFighter(fighter);
			LoadResources(this.fighter);

			if(this.teamType == PlayField.TeamType.Allied
				&& mDraggableFighter != null)
			{
				mDraggableFighter.enabled = true;
				global::Fighter activeFighter = Cache.Instance.Team.Fighters.Find(x => x.ID == fighter.id);
				if(activeFighter != null)
				{
					mDraggableFighter.SetFighter(activeFighter);
				}
			}
			else
			{
				mDraggableFighter.enabled = false;
			}

			HideAttributeTokens(false);
			// Clears the die sprite so no die from an earlier binding stays visible.
			HeroDie.sprite = null;
		}

		public List<SkillEffect> GetEffects()
		{
			return mSkillsApplied;
		}

		/// <summary>
		/// For each requested skill, every matching entry is collected, so duplicates multiply.
		/// With a list of [A, A, B] and a request of (A, A), the result holds four A's. An empty
		/// request gives an empty list.
		/// </summary>
		public List<SkillEffect> GetEffects(params SkillEffect[] skills)
		{		
			List<SkillEffect> results = new List<SkillEffect>();
			for (int i = 0; i < skills.Length; i++)
			{
				results.AddRange(mSkillsApplied.FindAll(x => x == skills[i]));
			}

			return results;
		}

		public bool HasEffect(SkillEffect skill)
		{
			return mSkillsApplied.Contains(skill);
		}

		/// <summary>
		/// Stops at the first match and returns false for an empty request.
		/// </summary>
		public bool HasAnyEffect(params SkillEffect[] skills)
		{
			bool result = false;
			for (int i = 0; i < skills.Length && result == false; i++)
			{
				result = mSkillsApplied.Contains(skills[i]);
			}

			return result;
		}

		public void AttachEffect(SkillEffect skill)
		{
			mSkillsApplied.Add(skill);
		}

		public void AttachEffects(List<SkillEffect>skills){
			mSkillsApplied.AddRange(skills);
		}

		public bool RemoveEffect(SkillEffect skill)
		{
			return mSkillsApplied.Remove(skill);
		}

		/// <summary>
		/// Removes every copy and returns how many were removed; RemoveEffect removes only the
		/// first.
		/// </summary>
		public int RemoveEffectAll(SkillEffect skill)
		{
			return mSkillsApplied.RemoveAll(x => x == skill);
		}

		public void ClearEffects()
		{
			mSkillsApplied.Clear();
		}

		/// <summary>
		/// The die starts at zero scale at the parent's origin and grows back to its resting pose.
		/// easeOutBack makes the move overshoot slightly before it settles.
		/// </summary>
		public void ShowDie(DieController3d die, float time = 0.7f)
		{
			mHeroDie = die;
			HeroDie.sprite = die.Sprite;
			HeroDie.transform.localPosition = Vector3.zero;
			HeroDie.transform.localScale = Vector3.zero;
			iTween.MoveTo(HeroDie.gameObject, iTween.Hash(
				"position", mHeroDiceOriginalLocalPosition,
				"islocal", true,
				"time", time,
				"easetype", iTween.EaseType.easeOutBack.ToString()
			));
			
			iTween.ScaleTo(HeroDie.gameObject, iTween.Hash(
				"scale", mHeroDiceOriginalScale,
				"time", time,
				"easetype", iTween.EaseType.easeOutExpo.ToString()
			));
		}

		/// <summary>
		/// Snaps the die back to its resting pose and clears its sprite. The particle plays at the
		/// die's position, in the attack or defense variant. No particle plays if ShowDie was never
		/// called.
		/// </summary>
		public void PuffDie()
		{
			HeroDie.transform.localPosition = mHeroDiceOriginalLocalPosition;
			HeroDie.transform.localScale = mHeroDiceOriginalScale;
			HeroDie.sprite = null;
			if(mHeroDie != null)
			{
				ParticleSystemManager.CombatParticles psType = mHeroDie.Role == CombatRole.Attack ? ParticleSystemManager.CombatParticles.HeroDiePuffAttack : ParticleSystemManager.CombatParticles.HeroDiePuffDefense;
				ParticleSystem diePS = Singleton<ParticleSystemManager>.Instance.GetSystem(psType);
				diePS.transform.position = HeroDie.transform.position;
				diePS.Play();
			}
		}

		/// <summary>
		/// Resetting to the resting pose first makes the shrink always start from full size. The
		/// sprite is left set.
		/// </summary>
		public void HideDie(float time = 0.7f)
		{
			HeroDie.transform.localPosition = mHeroDiceOriginalLocalPosition;
			HeroDie.transform.localScale = mHeroDiceOriginalScale;

			iTween.MoveTo(HeroDie.gameObject, iTween.Hash(
				"position", Vector3.zero,
				"islocal", true,
				"time", time,
				"easetype", iTween.EaseType.easeInBack.ToString()
			));

			iTween.ScaleTo(HeroDie.gameObject, iTween.Hash(
				"scale", Vector3.zero,
				"time", time,
				"easetype", iTween.EaseType.easeInExpo.ToString()
			));
		}

		/// <summary>
		/// The Medal's alpha serves as the current alpha, and iTween calls UpdateFadeSprites by
		/// name on each step.
		/// </summary>
		public void FadeTo(float value, float duration, float delay)
		{
			iTween.ValueTo(gameObject, iTween.Hash(
				"from", Medal.color.a,
				"to", value,
				"time", duration,
				"delay", delay,
				"onupdate", "UpdateFadeSprites"
			));
		}

        /// <summary>
        /// MoveFrom starts the fighter 0.9 units above its current position and moves it down.
        /// Alpha is set to 0 right away and fades to 1 after the same delay, so the fighter is
        /// hidden until the drop begins.
        /// </summary>
        public void DropDown(float delay, float duration)
        {
            iTween.StopByName(gameObject, BLINKING_TWEEN_NAME);
            Vector3 offset = transform.position + new Vector3(0f, 0.9f);
            gameObject.MoveFrom(offset, duration, delay);                  
            UpdateFadeSprites(0);   
            FadeTo(1f, 0.1f, delay);                
            return;
        }

        public void ShowAttributeTokens(bool animate = true)
		{
			ShowAttributeToken(Attribute.AttackLabel, animate);
			ShowAttributeToken(Attribute.SpeedLabel, animate);
			ShowAttributeToken(Attribute.DefenseLabel, animate);
		}

		//SPEED, STRENGTH, DEFENSE
		public void ShowAttributeToken(Attribute attribute, bool animate = true, float delay = 0)
		{
			// Health and Name have no case, so they do nothing here and in the matching methods
			// below.
			float time = animate ? 0.25f : 0f;

			switch(attribute)
			{
			case Attribute.SpeedLabel:
				Speed.ShowToken(time, delay);
				break;
			case Attribute.AttackLabel:
				Attack.ShowToken(time, delay);
				break;
			case Attribute.DefenseLabel:
				Defense.ShowToken(time, delay);
				break;
			}
		}

		public void HideAttributeTokens(bool animate = true)
		{
			HideAttributeToken(Attribute.AttackLabel, animate);
			HideAttributeToken(Attribute.SpeedLabel, animate);
			HideAttributeToken(Attribute.DefenseLabel, animate);
		}

		public void HideAttributeToken(Attribute attribute, bool animate = true, float delay = 0)
		{
			float time = animate ? 0.25f : 0f;
			
			switch(attribute)
			{
			case Attribute.SpeedLabel:
				Speed.HideToken(time, delay);
				break;
			case Attribute.AttackLabel:
				Attack.HideToken(time, delay);
				break;
			case Attribute.DefenseLabel:
				Defense.HideToken(time, delay);
				break;
			}
		}

		public void ShowFightAttributeValues(bool animate = true)
		{
			ShowAttributeValue(Attribute.AttackLabel, animate);
			ShowAttributeValue(Attribute.DefenseLabel, animate);
			ShowAttributeValue(Attribute.SpeedLabel, animate);
		}

		public void ShowAttributeValue(Attribute attribute, bool animate = true)
		{
			float time = animate ? 0.25f : 0f;

			switch(attribute)
			{
			case Attribute.SpeedLabel:
				Speed.ShowValue(time);
				break;
			case Attribute.AttackLabel:
				Attack.ShowValue(time);
				break;
			case Attribute.DefenseLabel:
				Defense.ShowValue(time);
				break;
			}
		}

		public void HideFightAttributeValues(bool animate = true)
		{
			HideAttributeValue(Attribute.AttackLabel, animate);
			HideAttributeValue(Attribute.DefenseLabel, animate);
			HideAttributeValue(Attribute.SpeedLabel, animate);
		}

		public void HideAttributeValue(Attribute attribute, bool animate = true)
		{
			float time = animate ? 0.25f : 0f;

			switch(attribute)
			{
			case Attribute.SpeedLabel:
				Speed.HideValue(time);
				break;
			case Attribute.AttackLabel:
				Attack.HideValue(time);
				break;
			case Attribute.DefenseLabel:
				Defense.HideValue(time);
				break;
			}
		}

		public void ThrowAttributeParticle(Attribute attribute, Vector3 destiny, float time)
		{
			switch(attribute)
			{
			case Attribute.SpeedLabel:
				Speed.ThrowTokenParticle(destiny, time);
				break;
			case Attribute.AttackLabel:
				Attack.ThrowTokenParticle(destiny, time);
				break;
			case Attribute.DefenseLabel:
				Defense.ThrowTokenParticle(destiny, time);
				break;
			}
		}

		/// <summary>
		/// Damage is capped at the remaining health. With health 3 and a value of 5, 3 points are
		/// removed and health becomes 0, so SetHealth disables the fighter. The hit sound plays
		/// even when animate is false.
		/// </summary>
		public void Hurt(int value, bool animate = true)
		{
            int points = Math.Min(value, fighter.attributes.health);
            fighter.attributes.health -= points;
			SetHealth(fighter.attributes.health);
			Singleton<AudioManager>.Instance.Play(AudioManager.SoundClip.FighterHit);
			if(animate)
			{
				gameObject.ShakePosition(Vector2.one * 0.2f, 0.1f);
				var particle = Singleton<ParticleSystemManager>.Instance.GetSystem(ParticleSystemManager.CombatParticles.FighterHit);
				if(particle)
				{
					// Keeps the particle's own z so its depth stays the same.
					particle.transform.position = new Vector3(
						transform.position.x, transform.position.y, particle.transform.position.z);
					particle.Play();
				}
			}
		}

		/// <summary>
		/// Parts are greyed only when fadeDuration is zero or less; a positive value only sets the
		/// flag and can shake. Heroes grey their head and torso, other fighters their avatar.
		/// </summary>
		public void Disable(float fadeDuration = 0, bool animate = false)
		{
            disabled = true;
            if (fadeDuration <= 0f)
            {
                Medal.color = disableColor;
                if (fighter.attributes.isHero == true)
                {
                    HeroHead.color = disableColor;
                    HeroTorso.color = disableColor;
                }
                else
                {
                    Avatar.color = disableColor;
                }
            }


            if (animate)
			{
				gameObject.ShakePosition(Vector2.one * 0.2f, 0.1f);
			}
		}

		/// <summary>
		/// The offset is added to the recorded base orders rather than the current ones, so
		/// repeated calls do not pile up.
		/// </summary>
		public void UpdateOrderInLayer(int order)
		{
            for (int i = 0; i < mSpriteRenderers.Length; i++)
			{
				mSpriteRenderers[i].sortingOrder = mSpriteOriginalSortingOrder[i] + order;
			}

			for(int i = 0; i < mTextMeshes.Length; i++)
			{
                mTextMeshes[i].gameObject.GetSafeComponent<Renderer>().sortingOrder = mTextMeshesOriginalSortingOrder[i] + order;
			}

			HealthBar.UpdateOrderInLayer(order);
		}

		private void SetFighter(Fighter fighter)
		{
			Initialize();
			
			// Heroes look up their maximum health by id; all other fighters share one value.
			int maxHealth = fighter.attributes.isHero ? Configuration.Instance.HeroesTrainingCost.MaxHealth(fighter.id) : Configuration.Instance.FightersTrainingCost.MaxHealth;
			HealthBar.Init(maxHealth, fighter.attributes.health);
			// Restoring colors before the possible Disable stops a reused view from keeping the
			// grey of an earlier fighter.
			RestoreOriginalSpriteColors();
			this.fighter = fighter;

			Name.text = fighter.name;
			Speed.Init(fighter.attributes.speed);
			Attack.Init(fighter.attributes.strength);
			Defense.Init(fighter.attributes.defense);

			if(fighter.attributes.isTraining || fighter.attributes.health <= 0)
			{
				Disable();
			}

			TrainingMark.SetActive(fighter.attributes.isTraining);
			UpdateOrderInLayer();
		}

		private void UpdateOrderInLayer()
		{
			// Lower on screen gives a higher order, so the fighter is drawn in front. For example,
			// y = 1.234 gives floor(-123.4) = -124, and y = -0.5 gives 50.
			int order = Mathf.FloorToInt(transform.position.y * -100);
			UpdateOrderInLayer(order);
		}

		private void LoadResources(Fighter fighter)
		{
			// One index selects from each of VisualData's parallel sprite arrays for this rank.
			int rankIndex = FighterVisualData.CombatsRankToIndex(fighter.attributes.rank);
			if(fighter.attributes.isHero)
			{
				if(this.teamType == PlayField.TeamType.Allied)
				{
					HeroTorso.sprite = VisualData.HeroTorso[rankIndex];
				}
				else
				{
					HeroTorso.sprite = VisualData.OpponentHeroTorso[rankIndex];
				}
				Medal.sprite = VisualData.HeroMedal[rankIndex];
				Avatar.gameObject.SetActive(false);
				HeroAvatarContainer.SetActive(true);
				// The hero head sprite is looked up in the bundle by a name taken from
				// Configuration.
				string heroHeadAssetName = Configuration.Instance.HeroesBundle.GetHeadName(fighter.id);
				HeroHead.sprite = HeroesAssetBundleLoader.Instance.GetSprite(heroHeadAssetName);
			}
			else
			{
				if(this.teamType == PlayField.TeamType.Allied)
				{
					Avatar.sprite = VisualData.Avatar[rankIndex];
				}
				else
				{
					Avatar.sprite = VisualData.OpponentAvatar[rankIndex];
				}
				Medal.sprite = VisualData.Medal[rankIndex];
				Avatar.gameObject.SetActive(true);
				HeroAvatarContainer.SetActive(false);
			}
		}

		private void SetHealth(int points)
		{
			this.Initialize();

			HealthBar.SetHealth(points);
            if (points <= 0)
            {
                Disable();
            }
		}
		
		/// <summary>
		/// Sprite alpha is the original alpha scaled by the given value, and the current RGB is
		/// kept so a grey tint survives a fade. For example, an original alpha of 0.5 at alpha 0.4
		/// gives 0.2. Text alpha is set directly.
		/// </summary>
		private void UpdateFadeSprites(float alpha)
		{
            SpriteRenderer spriteRenderer;
			for(int i = 0; i < mSpriteRenderers.Length; i++)
			{
				spriteRenderer = mSpriteRenderers[i];
				spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, mSpriteOriginalColor[i].a * alpha);
			}

            TextMesh textMesh;
			for(int i = 0; i < mTextMeshes.Length; i++)
			{
				textMesh = mTextMeshes[i];
				textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, alpha);
			}

			HealthBar.UpdateFadeSprites(alpha);
		}

		private void RestoreOriginalSpriteColors()
		{
			for(int i = 0; i < mSpriteRenderers.Length; i++)
			{
				mSpriteRenderers[i].color = mSpriteOriginalColor[i];
			}

			HealthBar.RestoreOriginalSpriteColors();
		}

		private void OnBeginDrag(DraggableFighter fighter)
		{
			// An offset of 1000 lifts the dragged fighter above the y-based orders of the others.
			UpdateOrderInLayer(1000);
		}

		private void OnEndDrag(DraggableFighter fighter)
		{
			// Uses the slot's y rather than the fighter's, so the order matches where the fighter
			// comes to rest.
			int order = Mathf.FloorToInt(fighter.CurrentSlot.transform.position.y * -100);
			UpdateOrderInLayer(order);
		}
	}
}
