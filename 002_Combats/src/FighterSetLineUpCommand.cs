/*
 * Command for setting the team line-up from a list of LineUp entries. Execute records each listed
 * fighter's current position and line-up flag into a fresh list. It derives from the untyped
 * Command, so it supplies its own Communicate.
 */
using System.Collections.Generic;

public class FighterSetLineUpCommand : Command {

    private List<LineUp> mNewLineUp;
    private List<LineUp> mLastLineUp;

    public FighterSetLineUpCommand(List<LineUp> fighters) {
        mNewLineUp = fighters;
    }

    public override CommandGroup CommandGroup {
        get { return CommandGroup.Fighter; }
    }

    public override void Execute() {
        mLastLineUp = new List<LineUp>();
        for(int i=0; i < mNewLineUp.Count; i++) {
            LineUp lineUp = mNewLineUp[i];
            // Built from the fighter's present values, not from the values in the incoming entry.
            mLastLineUp.Add(new LineUp(lineUp.Fighter, lineUp.Fighter.Position, lineUp.Fighter.IsLinedUp));
        }
    }

    public override void Undo() {
    }

    public override void Communicate(int tries = 0) {
    }
}
