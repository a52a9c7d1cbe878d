/*
 * Draws a fighter's health as a row of HealthSlot pips, one pip per point of maximum health, with
 * the first current-health pips filled. The fighter overload looks up the maximum for a hero or
 * for a regular fighter, then refills the pips on each OnFighterHealthChange. The hero-definition
 * overload shows a stored health value once and does not subscribe, so that display does not
 * update.
 */
using System.Collections.Generic;
using UnityEngine;

public class FighterHealth : MonoBehaviour {
	public HealthSlot	HealthSlotPrefab;

	private Fighter					mFighter;
	private List<HealthSlot>		mHealthSlotList	= new List<HealthSlot>();

//Unity Methods
	private void OnDestroy() {
		if(mFighter != null) {
			Unsubscribe(mFighter);
		}
	}

//Class's Methods
	public void Init(Fighter fighter) {
		if(mFighter != null) {
			Unsubscribe(mFighter);
		}

		mFighter	= fighter;
		// Heroes have a maximum looked up by their ID; all other fighters share one maximum.
		int max 	= fighter.IsHero? Singleton<Configuration>.Instance.HeroesTrainingCost.MaxHealth(fighter.ID) : Singleton<Configuration>.Instance.FightersTrainingCost.MaxHealth;
		PopulateHealthSlots(max);
		UpdateHealth(mFighter);
		Subscribe(mFighter);
	}

	public void Init(HeroDefinition hero) {
		if(mFighter != null) {
			Unsubscribe(mFighter);
		}

		PopulateHealthSlots(Singleton<Configuration>.Instance.HeroesTrainingCost.MaxHealth(hero.ID));
		UpdateHealth(hero.Health);
	}

	private void PopulateHealthSlots(int maxHealth) {
		// Old pips are recycled and the list is cleared before the row is rebuilt, so repeated
		// Init calls do not stack rows.
		for(int i = 0; i < mHealthSlotList.Count; i++) {
			mHealthSlotList[i].Recycle();
		}

		mHealthSlotList.Clear();
		
		for(int i = 0; i < maxHealth; i++) {
			HealthSlot healthSlot = HealthSlotPrefab.Spawn(transform);
			healthSlot.transform.localScale = Vector3.one;
			mHealthSlotList.Add(healthSlot);
		}
	}

	private void OnHealthChange(Fighter fighter) {
		UpdateHealth(fighter);
	}

	private void UpdateHealth(Fighter fighter) {
		UpdateHealth(fighter.Health);
	}

	private void UpdateHealth(int value) {
		for(int i = 0; i < mHealthSlotList.Count; i++) {
			// With a maximum of 5 and health 3, pips 0 to 2 fill and 3 to 4 stay empty; health at
			// or above the pip count fills every pip, and health of zero or less fills none.
			if(value > i) {
				mHealthSlotList[i].SetFill(true);
			} else {
				mHealthSlotList[i].SetFill(false);
			}
		}
	}

//Events
	private void Subscribe(Fighter fighter) {
		fighter.OnFighterHealthChange	+= OnHealthChange;
	}

	private void Unsubscribe(Fighter fighter) {
		fighter.OnFighterHealthChange	-= OnHealthChange;
	}
}
