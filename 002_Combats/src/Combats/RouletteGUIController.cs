/*
 * Runs the roulette that picks a field section before combat. When GameManager enters Roulette, it
 * preloads dice, starts the sounds and moves the camera. After a short delay it tweens a value
 * whose floor modulo three lights one section at a time, until it settles on SelectedSection. The
 * chosen section then flashes, an optional tutorial message shows, and the state moves to Combat.
 * When Roulette finishes, all sections are hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Combats
{

public class RouletteGUIController : MonoBehaviour {
	public static float MOVE_CAMERA_TIME = 0.5f;
	public static int ROULETTE_SECTIONS = 3;
	public static float ROULETTE_DELAY = 0.15f;
	public static float MUSIC_FADE_OUT_TIME = 5.0f;

	public static string GODS_HAVE_CHOSEN = "700.text.tutorial.13";

	[Header("GUI Stuff")]
	public RouletteSectionController[] rouletteGUISections;

	[Header("Roulette related")]
	public float rouletteDuration;
	public float rouletteSpins;
	public EaseType rouletteTween;

	[Header("Others")]
	public DiceProvider DiceProvider;
	public Camera WorldCamera;

	public Vector3 cameraPosition;
	public EaseType cameraEasing;

	private int activeSection;


	// Use this for initialization
	void Start()
	{
		GameManager.Instance.OnStateStarts += OnManagerStateStarts;
		GameManager.Instance.OnStateFinish += OnManagerStateFinish;

		StartCoroutine(HideAllSections(0));
	}

	public void OnManagerStateStarts(GameManager.State state)
	{
		if (state == GameManager.State.Roulette) {
			OnActivation();
		}
	}

	private void OnActivation()
	{
		PreloadHeroesDice();

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		AudioManager.Instance.Play(AudioManager.SoundClip.MatchStarts, 1, 1);
		AudioManager.Instance.Play(AudioManager.SoundClip.Combat, 0.25f, 1, true);
		AudioManager.Instance.FadeOutByType(AudioManager.SoundClip.Horn, 0, MUSIC_FADE_OUT_TIME, true);

		MoveCamera(cameraPosition);

		StartCoroutine(StartRoulette(ROULETTE_DELAY));
	}

	private void MoveCamera(Vector3 position)
	{
		WorldCamera.gameObject.MoveTo(position, MOVE_CAMERA_TIME, 0, cameraEasing);
	}

	private IEnumerator StartRoulette(float delay)
	{
		yield return new WaitForSeconds(delay);

		activeSection = 0;
		OnActiveSectionChanged();

		float from = 0;
		int selectedSection = (int) GameManager.Instance.SelectedSection;
		// For example, rouletteSpins 4 and selected section 2 give to = 14, and 14 % 3 = 2, so the
		// roulette stops on the selected section whenever rouletteSpins is a whole number.
		float to = (rouletteSpins * ROULETTE_SECTIONS) + selectedSection;


		// iTween calls OnRouletteUpdate and OnRouletteComplete by name on this GameObject, so
		// renaming either method stops the roulette from updating or finishing.
		iTween.ValueTo(gameObject, iTween.Hash("from", from,
											   "to",   to, 
											   "time", rouletteDuration, 
											   "easetype", rouletteTween.ToString(),
											   "onupdate", "OnRouletteUpdate",
											   "oncomplete", "OnRouletteComplete"));

	}

	private void OnRouletteUpdate(float value)
	{
		// For example, value 7.4 gives 7.4 % 3 = 1.4, which floors to section 1. The sections are
		// redrawn only when this index changes, not on every tween update.
		int activeIndex =  Mathf.FloorToInt(value % ROULETTE_SECTIONS);

		if (activeIndex != activeSection)
		{
			activeSection = activeIndex;
			OnActiveSectionChanged();
		}
	}

	private void OnActiveSectionChanged(){
		// rouletteGUISections must hold at least ROULETTE_SECTIONS entries.
		for (int i = 0; i < ROULETTE_SECTIONS; i++){
			if (i == activeSection){
				rouletteGUISections[i].Activate();
			}else{
				rouletteGUISections[i].Deactivate();
			}
		}
	}

	private void OnRouletteComplete()
	{
		StartCoroutine(FlashSection(activeSection, 2.0f, OnFlashingComplete));
	}

	private IEnumerator FlashSection(int sectionIndex, float duration, System.Action onCompleteCallback)
	{
		float elapsedTime = 0;
		bool active = true;
		float timeBetweenFlashes = 0.2f;

		// Each pass toggles the section and adds the 0.2 s wait plus that frame's deltaTime. A 2 s
		// flash therefore toggles about ten times, and the section is forced active afterwards
		// wherever the toggling stopped.
		while (elapsedTime < duration)
		{
			if (active)
			{
				rouletteGUISections[sectionIndex].Deactivate();
			}
			else
			{
				rouletteGUISections[sectionIndex].Activate();
			}

			active = !active;

			yield return new WaitForSeconds(timeBetweenFlashes);

			elapsedTime += Time.deltaTime + timeBetweenFlashes;
		}

		rouletteGUISections[sectionIndex].Activate();

		// In the tutorial, the move to Combat waits until the tutorial message has completed.
		if (GameManager.Instance.IsTutorial) {
			yield return StartCoroutine(TutorialGodsHaveChosen());
		}

		onCompleteCallback();
	}

	private void OnFlashingComplete()
	{
		GameManager.Instance.SetState(GameManager.State.Combat);
	}

	private void OnManagerStateFinish(GameManager.State state)
	{
		if (state == GameManager.State.Roulette) {
			OnStateFinish();
		}
	}

	private void OnStateFinish()
	{
		StartCoroutine(HideAllSections(0));
	}

	private IEnumerator HideAllSections(float duration) {
		foreach (var section in rouletteGUISections) {
			section.Deactivate();
		}
		yield return new WaitForSeconds(duration);
	}

	private void PreloadHeroesDice() {
		var selectedSection = GameManager.Instance.SelectedSection;
		// Gathers the player's fighters on the visitor side and the opponent's fighters on the
		// local side of the selected section. Only lined-up heroes with health above zero get
		// their die prefab pooled before combat.
		var fighters = new List<Fighter>(GameManager.Instance.Player.team.GetFighters(PlayField.ResolveFieldPosition(PlayField.TeamType.Visitor, selectedSection)));
		fighters.AddRange(GameManager.Instance.CurrentOpponent.team.GetFighters(PlayField.ResolveFieldPosition(PlayField.TeamType.Local, selectedSection)));
		for (var i = 0; i < fighters.Count; i++) {
			var fighter = fighters[i];
			if (fighter.attributes.isHero && fighter.isLinedUp && fighter.attributes.health > 0) {
				DieController3d prefab = this.DiceProvider.GetDie(Singleton<Configuration>.Instance.HeroesTrainingCost.GetDieID(fighter.id));
				if (prefab != null) {
					prefab.CreatePool(1);
				}
			}
		}
	}

	private IEnumerator TutorialGodsHaveChosen() {
		bool done = false;
		
		yield return StartCoroutine(Singleton<TutorialPanel>.Instance.ShowTutorial(true, false, () => { 
			done = true;
		}, new string[] { GODS_HAVE_CHOSEN }
		));
		// Waits for both the panel coroutine and its completion callback before returning.
		yield return new WaitUntil(() => done == true);
	}

}
}
