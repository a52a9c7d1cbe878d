/// <summary>
/// Command that changes the language of the user.
/// </summary>
public class UserSetLanguageCommand : Command<string>
{
    private User mUser;
    private string mNewLanguage;
    private string mLastLanguage;
    
    /// <summary>
    /// Instantiates a new user set language command instance.
    /// </summary>
    /// <param name="user">User whose language is being changed.</param>
    /// <param name="newLanguage">New language.</param>
    /// <param name="callback">
    /// Custom callback. Leave null to use the default
    /// backend call callback.
    /// </param>
    public UserSetLanguageCommand(User user, string newLanguage, System.Action<BackendResponse, string> callback = null)
    {
        mUser = user;
        mNewLanguage = newLanguage;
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
        mLastLanguage = mUser.Language;
        mUser.Language = mNewLanguage;
    }
    
    /// <summary>
    /// Undoes this command.
    /// </summary>
    public override void Undo()
    {
        mUser.Language = mLastLanguage;
    }
    
    /// <summary>
    /// Makes the required back-end call.
    /// </summary>
    /// <param name="callback">Back-end call's callback.</param>
    public override void MakeBackendCall(System.Action<BackendResponse, string> callback)
    {
        Singleton<Backend>.Instance.UserSetLanguage(mUser.DeviceID, mNewLanguage, callback);
    }
    
    /// <summary>
    /// Handles the object retrieved from the back end.
    /// </summary>
    /// <param name="retrievedObject">Object retrieved from the back end.</param>
    public override void HandleRetrievedObject(string retrievedObject)
    {
        base.HandleRetrievedObject(retrievedObject);
        mUser.Language = retrievedObject;
    }
}
