/*
 * Fills one fighter card in the stadium: a rank-based avatar and medal, the name, speed, attack
 * and defense, a training marker, and a dimmed look while the fighter is training or out of
 * health. Init drops the previous fighter's events, passes the new fighter to the card's
 * DraggableSoldier and FighterHealth, and listens to its training, health, rank and attribute
 * events. A click plays a punch-scale and then opens the training menu centered on the fighter.
 * When the cache replaces this fighter, the card re-runs Init with the replacement.
 */
using UnityEngine;
using UnityEngine.UI;

public class StadiumFighter : MonoBehaviour {
	private static readonly float DISABLED_ALPHA	= 0.66f;

	public CanvasGroup				ContentCanvasGroup;
	public RectTransform			TrainingMarker;	

	public FighterVisualData		FighterVisualData;
	public FighterHealth			FighterHealth;

	public Image					Medal;
	public Image					Avatar;

	public RectTransform				HeroAvatar;
	public Image					HeroHead;
	public Image					HeroTorso;

	public Text 					Name;
	public Text						Speed;
	public Text						Attack;
	public Text						Defense;

	public	Fighter					mFighter;
	public	DraggableSoldier		mDraggableSoldier;
	private bool					mInteractable = true;
	
	/// <summary>
	/// Gates clicks and also sets dragging. Draggable changes dragging alone, so setting it after
	/// Interactable can leave a card draggable but not clickable, or the reverse.
	/// </summary>
	public bool Interactable {
		get {
			return mInteractable;
		}
		set {
			mInteractable				= value;
			mDraggableSoldier.Interactable = value;
		}
	}

	public bool Draggable {
		get {
			return mDraggableSoldier.Interactable;			
		}
		set {
			mDraggableSoldier.Interactable = value;			
		}
	}

//Unity Methods
	private void Awake() {
		// Taken from the same object in Awake, so Interactable and Draggable work before Init.
		mDraggableSoldier = GetComponent<DraggableSoldier>();
		Subscribe(mDraggableSoldier);
	}
	
	private void Start() {
		Singleton<Cache>.Instance.OnReplaceFighter.AddListener(OnReplaceFighter);
	}

	private void OnDestroy() {
		if(mFighter != null) {
			Unsubscribe(mFighter);
		}

		mFighter = null;
		Unsubscribe(mDraggableSoldier);

		// The cache singleton may already be gone during teardown, so the listener is removed only
		// if it still exists.
		if(Singleton<Cache>.Instance != null) {
			Singleton<Cache>.Instance.OnReplaceFighter.RemoveListener(OnReplaceFighter);
		}
	}

//Class's Methods
	public void Init(Fighter fighter) {
		if(mFighter != null) {
			Unsubscribe(mFighter);
		}

		mFighter	= fighter;
		
		mDraggableSoldier.Init(mFighter);
		UpdateVisuals(mFighter);
		UpdateTrainingVisuals(mFighter);
		// Runs after the training update, so its combined rule sets the starting alpha: a fighter
		// with 0 health who is not training ends at 0.66, not 1.
		OnFighterHealthChange(mFighter);

		FighterHealth.Init(mFighter);
		Subscribe(mFighter);
	}

	public void OnClick(DraggableSoldier fighter) {
		if(Interactable) {
			iTween.PunchScale(gameObject, iTween.Hash("amount", Vector3.one * 0.5f, "time", 0.5f, "oncomplete", "ExecuteButtonActions"));
			// The 0.5 s delay matches the punch-scale time, so the menu opens once the animation
			// ends.
			Invoke("OpenTrainingMenu", 0.5f);
		}
	}

	public void OnReplaceFighter(Fighter presentFighter, Fighter replaceFighter) {
		// Only the card showing presentFighter reacts; all other cards ignore the replacement.
		if(mFighter != null && presentFighter == mFighter) {
			Init(replaceFighter);
		}
	}

	private void OpenTrainingMenu() {
		TrainingMenu trainingMenu = Singleton<HudController>.Instance.OpenMenu(MenuType.Training) as TrainingMenu;
		trainingMenu.CenterOnFighter(mFighter);
	}

	private void UpdateVisuals(Fighter fighter) {
		int rankIndex;
		// The global:: prefix is needed because the FighterVisualData field hides the type of the
		// same name.
		rankIndex				= global::FighterVisualData.RankToIndex(fighter.Rank);

		if(fighter.IsHero) {
			Avatar.gameObject.SetActive(false);
			HeroAvatar.gameObject.SetActive(true);

			HeroTorso.overrideSprite	= FighterVisualData.HeroTorso[rankIndex];

			string headName			= Singleton<Configuration>.Instance.HeroesBundle.GetHeadName(fighter.ID);
			Sprite headSprite		= Singleton<HeroesAssetBundleLoader>.Instance.GetSprite(headName);
			
			// Heads are loaded by name from the heroes asset bundle; if none is found, the head
			// image is hidden and only the torso shows.
			if(headSprite != null) {
				HeroHead.gameObject.SetActive(true);
				HeroHead.overrideSprite	= headSprite;
			} else {
				HeroHead.gameObject.SetActive(false);
			}

			Medal.overrideSprite	= FighterVisualData.HeroMedal[rankIndex];
		} else {
			Avatar.gameObject.SetActive(true);
			HeroAvatar.gameObject.SetActive(false);
			Avatar.overrideSprite	= FighterVisualData.Avatar[rankIndex];
			Medal.overrideSprite	= FighterVisualData.Medal[rankIndex];
		}

		Name.text				= fighter.Name;
		Speed.text				= fighter.Speed.ToString();
		Attack.text				= fighter.Attack.ToString();
		Defense.text			= fighter.Defense.ToString();
	}

	private void OnFighterAttributeChange(Fighter fighter, Attribute attribute) {
		// Attribute changes refresh only the three stat texts; rank changes go through
		// UpdateVisuals for the full redraw.
		Speed.text				= fighter.Speed.ToString();
		Attack.text				= fighter.Attack.ToString();
		Defense.text			= fighter.Defense.ToString();
	}

	private void UpdateTrainingVisuals(Fighter fighter) {
		TrainingMarker.gameObject.SetActive(fighter.IsTraining);
		ContentCanvasGroup.alpha	= fighter.IsTraining? DISABLED_ALPHA : 1f;
	}

//Events Managment
	private void OnFighterChange(Fighter fighter) {
		UpdateVisuals(fighter);
	}

	private void OnFighterStartsTraining(Fighter fighter) {
		UpdateTrainingVisuals(fighter);
	}

	private void OnFighterFinishTraining(Fighter fighter) {
		UpdateTrainingVisuals(fighter);
	}

	private void OnFighterHealthChange(Fighter fighter) {
		// Alpha is 1 only when health is above 0 and the fighter is not training; otherwise it is
		// 0.66.
		ContentCanvasGroup.alpha	= fighter.Health > 0 && !fighter.IsTraining? 1f : DISABLED_ALPHA;
	}

	private void Subscribe(Fighter fighter) {
		fighter.OnFighterStartsTraining	+= OnFighterStartsTraining;
		fighter.OnFighterFinishTraining	+= OnFighterFinishTraining;
		fighter.OnFighterHealthChange	+= OnFighterHealthChange;
		fighter.OnFighterRankChange		+= OnFighterChange;
		fighter.OnFighterAttributeChange	+= OnFighterAttributeChange;
	}

	private void Unsubscribe(Fighter fighter) {
		fighter.OnFighterStartsTraining	-= OnFighterStartsTraining;
		fighter.OnFighterFinishTraining	-= OnFighterFinishTraining;
		fighter.OnFighterHealthChange	-= OnFighterHealthChange;
		fighter.OnFighterRankChange		-= OnFighterChange;
		fighter.OnFighterAttributeChange	-= OnFighterAttributeChange;
	}

	private void Subscribe(DraggableSoldier draggableSoldier) {
		draggableSoldier.OnClick.AddListener(OnClick);
	}

	private void Unsubscribe(DraggableSoldier draggableSoldier) {
		draggableSoldier.OnClick.RemoveListener(OnClick);
	}

}
