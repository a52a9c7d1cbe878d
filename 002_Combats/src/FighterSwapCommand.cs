/*
 * Swaps the line-up slot and line-up flag of two fighters. Execute snapshots both fighters, gives
 * each the other's values and fires the swap event; Undo reassigns the snapshots. The backend call
 * sends a line-up built from just these two fighters, together with the team's current formation.
 */
using System;
using System.Collections.Generic;

public class FighterSwapCommand : Command<bool> {

    private Fighter mFighterA;
    private Fighter mFighterB;

    private LineUp mFormerLineUpA;
    private LineUp mFormerLineUpB;

    public FighterSwapCommand(Fighter fighterA, Fighter fighterB) {
        mFighterA = fighterA;
        mFighterB = fighterB;
    }

    public override CommandGroup CommandGroup {
        get { return CommandGroup.Fighter; }
    }

    public override void Execute() {
        // Both snapshots are taken before either fighter changes. Setting A first would otherwise
        // lose A's old slot before B could take it.
        mFormerLineUpA = new LineUp(mFighterA, mFighterA.Position, mFighterA.IsLinedUp);
        mFormerLineUpB = new LineUp(mFighterB, mFighterB.Position, mFighterB.IsLinedUp);
        mFighterA.SetLineUp(mFormerLineUpB.Position, mFormerLineUpB.IsLinedUp);
        mFighterB.SetLineUp(mFormerLineUpA.Position, mFormerLineUpA.IsLinedUp);

        if (Cache.Instance.OnFightersSwapped != null) {
            Cache.Instance.OnFightersSwapped.Invoke(mFighterA, mFighterB);
        }
    }

    public override void Undo() {
        mFighterA.SetLineUp(mFormerLineUpA.Position, mFormerLineUpA.IsLinedUp);
        mFighterB.SetLineUp(mFormerLineUpB.Position, mFormerLineUpB.IsLinedUp);
    }

    public override void MakeBackendCall(Action<BackendResponse, bool> callback) {
        List<LineUp> lineup = Team.GenerateLineup(new Fighter[] { mFighterA, mFighterB });
        Backend.Instance.FighterSetLineUp(Cache.Instance.User.DeviceID, Cache.Instance.Team.Formation, lineup, callback);
    }

}
