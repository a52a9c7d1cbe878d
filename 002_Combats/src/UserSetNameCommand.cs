/// <summary>
/// Command that changes the name of the user.
/// </summary>
public class UserSetNameCommand : Command<string>
{
    private User mUser;
    private string mNewName;
    private string mLastName;
    
    /// <summary>
    /// Instantiates a new user set name command instance.
    /// </summary>
    /// <param name="user">User whose name is being changed.</param>
    /// <param name="newName">New name.</param>
    /// <param name="callback">
    /// Custom callback. Leave null to use the default
    /// backend call callback.
    /// </param>
    public UserSetNameCommand(User user, string newName, System.Action<BackendResponse, string> callback = null)
    {
        mUser = user;
        mNewName = newName;
        mCustomCallback = callback;
    }
    
    /// <summary>
    /// Gets this command's group.
    /// </summary>
    public override CommandGroup CommandGroup
    {
        get
        {
            return CommandGroup.User;
        }
    }
    
    /// <summary>
    /// Executes this command.
    /// </summary>
    public override void Execute()
    {
        mLastName = mUser.Name;
        mUser.Name = mNewName;
    }
    
    /// <summary>
    /// Undoes this command.
    /// </summary>
    public override void Undo()
    {
        mUser.Name = mLastName;
    }
    
    /// <summary>
    /// Makes the required back-end call.
    /// </summary>
    /// <param name="callback">Back-end call's callback.</param>
    public override void MakeBackendCall(System.Action<BackendResponse, string> callback)
    {
        Singleton<Backend>.Instance.UserSetName(mUser.DeviceID, mNewName, callback);
    }
    
    /// <summary>
    /// Handles the object retrieved from the back end.
    /// </summary>
    /// <param name="retrievedObject">Object retrieved from the back end.</param>
    public override void HandleRetrievedObject(string retrievedObject)
    {
        base.HandleRetrievedObject(retrievedObject);
        mUser.Name = retrievedObject;
    }
}
