/*
 * Renames the user's city as an undoable command. Execute keeps the old name for Undo. On success
 * the name the server returns replaces the locally set one, so the server's version wins.
 */
using System;

public class UserSetCityNameCommand : Command<string> {

    private User mUser;
    private string mNewCityName;
    private string mLastCityName;

    public UserSetCityNameCommand(User user, string newCityName) {
        mUser = user;
        mNewCityName = newCityName;
    }

    public override CommandGroup CommandGroup {
        get { return CommandGroup.User; }
    }

    public override void Execute() {
        mLastCityName = mUser.CityName;
        mUser.CityName = mNewCityName;
    }

    public override void Undo() {
        mUser.CityName = mLastCityName;
    }

    public override void MakeBackendCall(Action<BackendResponse, string> callback) {
        Backend.Instance.UserSetCityName(mUser.DeviceID, mNewCityName, callback);
    }

    public override void HandleRetrievedObject(string retrievedObject) {
        base.HandleRetrievedObject(retrievedObject);
        mUser.CityName = retrievedObject;
    }

}
