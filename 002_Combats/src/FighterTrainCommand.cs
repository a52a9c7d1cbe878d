/*
 * Starts training one attribute of a fighter as an undoable command. Execute snapshots the
 * training state and prices the attribute at its current value from the hero or fighter cost
 * table. It then charges mana, with shields covering any mana shortfall, registers a training
 * process and marks the fighter as training. Undo restores the state, refunds, cancels the process
 * and fires the rejection event. HandleRetrievedObject adopts the server's training attribute and
 * times and refreshes the process.
 */
using System;
using UnityEngine;

public class FighterTrainCommand : Command<Fighter> {

    private Fighter mFighter;
    private Attribute mAttribute;
    private bool mPayWithShieldsIfNeeded;

    private bool mLastIsTraining;
    private Attribute mLastAttribute;
    private DateTime mLastStartTime;
    private DateTime mLastFinishTime;

    private TrainingProcess mProcess;

    private int mManaCost;
    private int mShieldCost;

    public FighterTrainCommand(Fighter fighter, Attribute attribute, bool payWithShieldsIfNeeded) {
        mFighter = fighter;
        mAttribute = attribute;
        mPayWithShieldsIfNeeded = payWithShieldsIfNeeded;
    }

    public override CommandGroup CommandGroup {
        get { return CommandGroup.Fighter; }
    }

    public override void Execute() {

        mLastIsTraining = mFighter.IsTraining;
        mLastAttribute = mFighter.AttributeTraining;
        mLastStartTime = mFighter.StartTime;
        mLastFinishTime = mFighter.FinishTime;

        // The cost depends on the attribute's current value, and heroes are also keyed by ID. One
        // TrainingCost supplies both the time and the mana.
        TrainingCost cost = mFighter.IsHero ? Singleton<Configuration>.Instance.HeroesTrainingCost.Cost(mFighter.ID, mAttribute, mFighter.GetAttribute(mAttribute)) : Singleton<Configuration>.Instance.FightersTrainingCost.Cost(mAttribute, mFighter.GetAttribute(mAttribute));
        int timeCost = cost.GetCost(Resource.Time);

        mManaCost = cost.GetCost(Resource.Mana);
        if(mPayWithShieldsIfNeeded) {
            int extraManaRequired = Checker.ExtraManaRequired(mFighter, mAttribute, mFighter.GetAttribute(mAttribute));
            // Example: a mana cost of 100 with a shortfall of 30 charges 70 mana plus
            // Convert(Mana, 30) shields.
            if(extraManaRequired > 0) {
                mShieldCost = Configuration.Instance.ConversionValues.Convert(Resource.Mana, extraManaRequired);
                Cache.Instance.User.Shields -= mShieldCost;
                mManaCost -= extraManaRequired;
            }
        }

        Cache.Instance.User.ManaStored -= mManaCost;

        mProcess = Cache.Instance.AddTrainingProcess(mFighter);

        // Start and finish both come from Cache.BackendUtcNow, and finish is start plus timeCost
        // seconds. timeCost is not stored, because Undo only needs the snapshot.
        mFighter.SetTraining(true, mAttribute, Cache.Instance.BackendUtcNow, Cache.Instance.BackendUtcNow.AddSeconds(timeCost));

        if(Cache.Instance.OnTrainingStarted != null) {
            Cache.Instance.OnTrainingStarted.Invoke(mProcess);
        }
    }

    public override void Undo() {
        mFighter.SetTraining(mLastIsTraining, mLastAttribute, mLastStartTime, mLastFinishTime);
        mProcess.CancelProcess();
        Cache.Instance.User.ManaStored += mManaCost;
        if(mShieldCost > 0) {
            Cache.Instance.User.Shields += mShieldCost;
        }

        if(Cache.Instance.OnTrainingRejected != null) {
            Cache.Instance.OnTrainingRejected.Invoke(mProcess);
        }
    }

    public override void MakeBackendCall(Action<BackendResponse, Fighter> callback) {
        Backend.Instance.FighterTrain(Cache.Instance.User.DeviceID, mFighter.ID, mAttribute, mPayWithShieldsIfNeeded, callback);
    }

    public override void HandleRetrievedObject(Fighter retrievedObject) {
        base.HandleRetrievedObject(retrievedObject);
        mFighter.UpdateTrainingInfo(retrievedObject.AttributeTraining, retrievedObject.StartTime, retrievedObject.FinishTime);
        // Called after UpdateTrainingInfo, so the process is given the fighter with the server's
        // times already applied.
        mProcess.UpdateProcess(mFighter);
    }


}
