/*
 * Replaces a team fighter with a newly bought hero, paid in gold or shields, and sells the
 * replaced fighter for gold. Execute works out the gold and shields charges, builds the hero in
 * the sold fighter's slot, swaps it into the team and applies the net gold change. When allowed,
 * shields cover a gold shortfall. Undo swaps back and reverses each amount. HandleRetrievedObject
 * adjusts the balances by the difference between the server's reported spend and the local
 * estimate.
 */
using System;
using UnityEngine;

public class HeroBuyCommand : Command<HeroTransaction> {

    private HeroDefinition mHero;
    private Fighter mFighterToSell;
    private Team mTeam;
    private HeroesQuarryCurrency mCurrency;
    private bool mPayWithShieldsIfNeeded;

    private Fighter mHeroCreated;
    private int mGoldCost;
    private int mShieldsCost;
    private int mGoldEarnt;

    public HeroBuyCommand(HeroDefinition hero, Fighter fighterToSell, HeroesQuarryCurrency currency, Team team, bool payWithShieldsIfNeeded) {
        mHero = hero;
        mFighterToSell = fighterToSell;
        mCurrency = currency;
        mTeam = team;
        mPayWithShieldsIfNeeded = payWithShieldsIfNeeded;
    }

    public override CommandGroup CommandGroup {
        get { return CommandGroup.Fighter; }
    }

    public override void Execute() {
        // Only the chosen currency is charged at list price; the other cost starts at 0.
        mGoldCost = mCurrency == HeroesQuarryCurrency.Gold ? mHero.GoldCost : 0;
        mShieldsCost = mCurrency == HeroesQuarryCurrency.Shields ? mHero.ShieldsCost : 0;
        if (mCurrency == HeroesQuarryCurrency.Shields) {
            Cache.Instance.User.Shields -= mShieldsCost;
        }
        if (mCurrency == HeroesQuarryCurrency.Gold && mPayWithShieldsIfNeeded) {
            // The shortfall is measured against gold stored before the sale proceeds arrive.
            // Example: a price of 1000 with 700 stored gives 300, so 700 gold is charged and
            // Convert(Gold, 300) shields are added to the shields cost.
            int difference = mHero.GoldCost - Cache.Instance.User.GoldStored;
            if (difference > 0) {
                mShieldsCost += Configuration.Instance.ConversionValues.Convert(Resource.Gold, difference);
                // On the gold path mShieldsCost was 0 before the line above, so this deduction
                // equals just the converted shortfall.
                Cache.Instance.User.Shields -= mShieldsCost;
                mGoldCost -= difference;
            }
        }

        // The hero takes the sold fighter's position and line-up flag.
        mHeroCreated = ConstructFighter(mHero, mFighterToSell.Position, mFighterToSell.IsLinedUp);
        mTeam.Replace(mFighterToSell, mHeroCreated);

        // The net change is the sale price minus the gold charge. Example: 700 charged and a sale
        // price of 150 gives -550.
        int delta = 0;
        if (mGoldCost > 0) {
            delta -= mGoldCost;
        }
        // The sale price depends only on the sold fighter's rank.
        mGoldEarnt = Configuration.Instance.SellFighters.GetPrice(mFighterToSell.Rank);
        delta += mGoldEarnt;

        Cache.Instance.User.GoldStored += delta;

        if(Cache.Instance.OnReplaceFighter != null) {
            Cache.Instance.OnReplaceFighter.Invoke(mFighterToSell, mHeroCreated);
        }
    }

    public override void Undo() {
        // Reuses mGoldCost and mGoldEarnt from Execute rather than recomputing them, and applies
        // the inverse delta.
        mTeam.Replace(mHeroCreated, mFighterToSell);

        int delta = 0;
        if (mGoldCost > 0) {
            delta += mGoldCost;
        }
        delta -= mGoldEarnt;

        Cache.Instance.User.GoldStored += delta;

        if (mShieldsCost > 0) {
            Cache.Instance.User.Shields += mShieldsCost;
        }

        if (Cache.Instance.OnReplaceFighter != null) {
            Cache.Instance.OnReplaceFighter.Invoke(mHeroCreated, mFighterToSell);
        }
    }

    public override void MakeBackendCall(Action<BackendResponse, HeroTransaction> callback) {
        Backend.Instance.HeroesBuy(Cache.Instance.User.DeviceID, mHero.ID, mFighterToSell.ID, mCurrency == HeroesQuarryCurrency.Gold, mPayWithShieldsIfNeeded, callback);
    }

    public override void HandleRetrievedObject(HeroTransaction retrievedObject) {
        base.HandleRetrievedObject(retrievedObject);
        // Only positive server amounts trigger a correction. Example: a server spend of 55 shields
        // against a local 50 removes 5 more.
        if(retrievedObject.ShieldsSpent > 0) {
            Cache.Instance.User.Shields -= retrievedObject.ShieldsSpent - mShieldsCost;
        }
        if (retrievedObject.GoldSpent > 0) {
            Cache.Instance.User.GoldStored -= retrievedObject.GoldSpent - mGoldCost;
        }
    }

    /// <summary>
    /// Builds a Fighter from the hero definition's rank, ID, name and stats at the given slot. Both
    /// time arguments are set to the backend's current time, and Attribute.Attack is passed as the
    /// training attribute.
    /// </summary>
    private Fighter ConstructFighter(HeroDefinition hero, int position, bool isLinedUp) {
        Fighter fighter = new Fighter(true, false, hero.Rank, hero.ID, hero.Name, hero.Attack, hero.Defense, hero.Speed, hero.Health, position, isLinedUp, Cache.Instance.BackendUtcNow, Cache.Instance.BackendUtcNow, Attribute.Attack);
        return fighter;
    }
}
