/*
 * Marks a tutorial step as completed in the shared set and fires the completion event. Undo
 * removes the step again, and the backend call saves the step by its string form.
 */
using System;
using System.Collections.Generic;

public class TutorialCompleteCommand : Command<bool> {

    private TutorialStep mStep;
    private HashSet<TutorialStep> mTutorialsCompleted;

    public TutorialCompleteCommand(TutorialStep step, HashSet<TutorialStep> tutorialsCompleted) {
        mStep = step;
        mTutorialsCompleted = tutorialsCompleted;
    }

    public override CommandGroup CommandGroup {
        get { return CommandGroup.Tutorial; }
    }

    public override void Execute() {
        // HashSet ignores a step that is already present.
        mTutorialsCompleted.Add(mStep);

        if (Cache.Instance.OnTutorialCompleted != null) {
            Cache.Instance.OnTutorialCompleted.Invoke(mStep);
        }
    }

    public override void Undo() {
        mTutorialsCompleted.Remove(mStep);
    }

    public override void MakeBackendCall(Action<BackendResponse, bool> callback) {
        Backend.Instance.TutorialSave(Cache.Instance.User.DeviceID, Tutorial.ToString(mStep), callback);
    }

}
