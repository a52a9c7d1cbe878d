/*
 * Stores a notifications ID on the user and registers it with the backend; Undo restores both the
 * previous ID and the enabled flag. An optional callback goes into the base class's
 * mCustomCallback, so it hears the final outcome of Communicate.
 */
using System;

public class UserRegisterNotificationsCommand : Command<bool> {

    private User mUser;
    private string mNotificationsID;

    private string mLastNotificationsID;
    private bool mLastNotificationsEnabled;

    public UserRegisterNotificationsCommand(User user, string notificationsID, Action<BackendResponse, bool> callback = null) {
        mUser = user;
        mNotificationsID = notificationsID;
        mCustomCallback = callback;
    }

    public override CommandGroup CommandGroup {
        get { return CommandGroup.User; }
    }

    public override void Execute() {
        mLastNotificationsID = mUser.NotificationsID;
        mLastNotificationsEnabled = mUser.NotificationsEnabled;

        mUser.NotificationsID = mNotificationsID;
        // Notifications are switched on only when no ID was set before. Re-registering keeps
        // whatever enabled flag the user already had.
        if (string.IsNullOrEmpty(mLastNotificationsID)) {
            mUser.NotificationsEnabled = true;
        }
    }

    public override void Undo() {
        mUser.NotificationsID = mLastNotificationsID;
        mUser.NotificationsEnabled = mLastNotificationsEnabled;
    }

    public override void MakeBackendCall(Action<BackendResponse, bool> callback) {
        Backend.Instance.UserNotificationRegister(mUser.DeviceID, mNotificationsID, callback);
    }

}
