/*
 * Finishes a fighter's running training immediately by paying shields for the time left, as an
 * undoable command. Execute snapshots the training state, charges shields, ends the training,
 * raises the trained attribute by one, recomputes the rank and terminates the training process.
 * Undo reverses each of these steps and registers a new training process. HandleRetrievedObject
 * corrects the shields charge, the training info and the rank from the server's transaction.
 */
using System;
using UnityEngine;

public class FighterFinishTrainingCommand : Command<FighterTransaction> {

    private Fighter mFighter;
    private TrainingProcess mProcess;

    private bool mLastIsTraining;
    private Attribute mLastAttributeTraining;
    private DateTime mLastStartTime;
    private DateTime mLastFinishTime;
    private Rank mLastRank;
    private int mShieldsSpent;

    public FighterFinishTrainingCommand(Fighter fighter, TrainingProcess process) {
        mFighter = fighter;
        mProcess = process;
    }

    public override CommandGroup CommandGroup {
        get { return CommandGroup.Fighter; }
    }

    public override void Execute() {

        mLastIsTraining = mFighter.IsTraining;
        mLastAttributeTraining = mFighter.AttributeTraining;
        mLastStartTime = mFighter.StartTime;
        mLastFinishTime = mFighter.FinishTime;

        // The charge comes from the process's remaining time at the moment Execute runs. The
        // server's figure may differ and is reconciled in HandleRetrievedObject.
        mShieldsSpent = Singleton<Configuration>.Instance.ConversionValues.Convert(Resource.Time, mProcess.GetRemainingTime());
        Cache.Instance.User.Shields -= mShieldsSpent;

        // Only the training flag changes; the attribute and both times are passed through
        // unchanged.
        mFighter.SetTraining(false, mFighter.AttributeTraining, mFighter.StartTime, mFighter.FinishTime);
        mFighter.SetAttribute(mLastAttributeTraining, mFighter.GetAttribute(mLastAttributeTraining) + 1);

        // Recorded after the attribute increment but before the rank is reassigned, so this is the
        // pre-finish rank that Undo restores.
        mLastRank = mFighter.Rank;
        Rank rank = GetRank(mFighter);
        if (rank != mFighter.Rank) {
            mFighter.Rank = rank;
        }

        mProcess.TerminateProcess();

        if (Cache.Instance.OnFighterTrainingChange != null) {
            Cache.Instance.OnFighterTrainingChange.Invoke(mFighter);
        }
    }

    public override void Undo() {
        mFighter.Rank = mLastRank;
        mFighter.SetTraining(mLastIsTraining, mLastAttributeTraining, mLastStartTime, mLastFinishTime);
        // Reverses the +1 that Execute applied to the attribute that was in training.
        mFighter.SetAttribute(mLastAttributeTraining, mFighter.GetAttribute(mLastAttributeTraining) - 1);
        Cache.Instance.User.Shields += mShieldsSpent;

        // Execute terminated the old process, so a new one is registered for the restored
        // training.
        Cache.Instance.AddTrainingProcess(mFighter);

        if (Cache.Instance.OnFighterTrainingChange != null) {
            Cache.Instance.OnFighterTrainingChange.Invoke(mFighter);
        }

    }

    public override void MakeBackendCall(Action<BackendResponse, FighterTransaction> callback) {
        Backend.Instance.FighterFinishTraining(Cache.Instance.User.DeviceID, mFighter.ID, callback);
    }


    public override void HandleRetrievedObject(FighterTransaction retrievedObject) {
        base.HandleRetrievedObject(retrievedObject);

        Fighter fighter = retrievedObject.Fighter;

        // Adds the difference between the local estimate and the server's charge. Example: 12
        // charged locally and 10 reported by the server returns 2 shields.
        Cache.Instance.User.Shields += mShieldsSpent - retrievedObject.ShieldsSpent;
        mFighter.UpdateTrainingInfo(fighter.AttributeTraining, fighter.StartTime, fighter.FinishTime);
        if(mFighter.Rank != fighter.Rank) {
            mFighter.Rank = fighter.Rank;
        }
    }

    /// <summary>
    /// Rank depends only on the largest of speed, attack and defense; health plays no part.
    /// Example: speed 5, attack 8 and defense 3 look up the rank for 8.
    /// </summary>
    private Rank GetRank(Fighter fighter) {
        int max = Mathf.Max(fighter.Speed, fighter.Attack, fighter.Defense);
        return Singleton<Configuration>.Instance.FightersTrainingCost.GetRank(max);
    }

}
