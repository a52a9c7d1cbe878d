/*
 * Changes the team's formation as an undoable command. Execute records the old formation, sets the
 * new one and fires the change event; Undo puts the old formation back.
 */
using System;

public class TeamSetFormationCommand : Command<bool> {

    private User mUser;
    private Formation mFormation;
    private Team mTeam;

    private Formation mLastFormation;

    public TeamSetFormationCommand(User user, Formation formation, Team team) {
        mUser = user;
        mFormation = formation;
        mTeam = team;
    }

    public override CommandGroup CommandGroup {
        get { return CommandGroup.Fighter; }
    }

    public override void Execute() {
        mLastFormation = mTeam.Formation;
        mTeam.Formation = mFormation;

        if(Cache.Instance.OnFormationChanged != null) {
            Cache.Instance.OnFormationChanged.Invoke(mFormation);
        }
    }

    public override void Undo() {
        mTeam.Formation = mLastFormation;
    }

    public override void MakeBackendCall(Action<BackendResponse, bool> callback) {
        // Uses the line-up endpoint with a null line-up, so only the formation is sent.
        Backend.Instance.FighterSetLineUp(mUser.DeviceID, mFormation, null, callback);
    }

}
