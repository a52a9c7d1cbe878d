/*
 * Heals a fighter by one health point, paid in mana and optionally in shields, as an undoable
 * command. Execute snapshots health, prices the step from the hero or regular fighter cost table
 * at the current health, charges, increments health and fires the change and healed events. Undo
 * restores health and refunds both resources. HandleRetrievedObject is not overridden, so no
 * server object is merged.
 */
using System;

public class FighterHealCommand : Command<Fighter> {

    private Fighter mFighter;
    private bool mPayWithShieldsIfNeeded;

    private int mLastHealth;
    private int mManaCost;
    private int mShieldCost;

    public FighterHealCommand(Fighter fighter, bool payWithShieldsIfNeeded) {
        mFighter = fighter;
        mPayWithShieldsIfNeeded = payWithShieldsIfNeeded;
    }

    public override CommandGroup CommandGroup {
        get { return CommandGroup.Fighter; }
    }

    public override void Execute() {
        mLastHealth = mFighter.Health;

        // Heroes are priced by their ID as well as attribute and value; other fighters by
        // attribute and value only. Both use the current health, so each heal step can cost a
        // different amount.
        mManaCost = mFighter.IsHero ? Singleton<Configuration>.Instance.HeroesTrainingCost.Cost(mFighter.ID, Attribute.Health, mFighter.Health).GetCost(Resource.Mana) : Singleton<Configuration>.Instance.FightersTrainingCost.Cost(Attribute.Health, mFighter.Health).GetCost(Resource.Mana);

        if(mPayWithShieldsIfNeeded) {
            // When stored mana falls short, the shortfall is converted to shields and taken off
            // the mana charge. Example: a cost of 40 with a shortfall of 15 charges 25 mana plus
            // Convert(Mana, 15) shields.
            int extraManaRequired = Checker.ExtraManaRequired(mFighter, Attribute.Health, mFighter.Health);
            if (extraManaRequired > 0) {
                mShieldCost = Configuration.Instance.ConversionValues.Convert(Resource.Mana, extraManaRequired);
                Cache.Instance.User.Shields -= mShieldCost;
                mManaCost -= extraManaRequired;
            }
        }

        Cache.Instance.User.ManaStored -= mManaCost;

        mFighter.Health++;

        if(Cache.Instance.OnFighterChange != null) {
            Cache.Instance.OnFighterChange.Invoke(mFighter);
        }
        if (Cache.Instance.OnFighterHealed != null) {
            Cache.Instance.OnFighterHealed.Invoke(mFighter);
        }
    }

    public override void Undo() {
        mFighter.Health = mLastHealth;
        Cache.Instance.User.ManaStored += mManaCost;
        // mShieldCost stays 0 unless Execute paid with shields.
        if(mShieldCost > 0) {
            Cache.Instance.User.Shields += mShieldCost;
        }

        if (Cache.Instance.OnFighterChange != null) {
            Cache.Instance.OnFighterChange.Invoke(mFighter);
        }
    }

    public override void MakeBackendCall(Action<BackendResponse, Fighter> callback) {
        Backend.Instance.FighterHeal(Cache.Instance.User.DeviceID, mFighter.ID, mPayWithShieldsIfNeeded, callback);
    }

}
