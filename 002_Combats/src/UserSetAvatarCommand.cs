/*
 * Replaces the user's avatar texture. Execute keeps the old texture for Undo, installs the new
 * one, encodes it as a base64 PNG string and fires the avatar event. MakeBackendCall uploads that
 * string, so Execute must run first. On success the server's texture replaces the local one and is
 * saved to disk under the device ID.
 */
using System;
using UnityEngine;

public class UserSetAvatarCommand : Command<Texture2D> {

    private User mUser;
    private TextureWrapper mAvatar;
    private Texture2D mNewAvatar;

    private Texture2D mLastAvatar;
    private string mAvatarString;
    
    public UserSetAvatarCommand(User user, TextureWrapper currentAvatar, Texture2D newAvatar) {
        mUser = user;
        mAvatar = currentAvatar;
        mNewAvatar = newAvatar;
    }

    public override CommandGroup CommandGroup {
        get { return CommandGroup.User; }
    }

    public override void Execute() {
        mLastAvatar = mAvatar.Texture; // For Undo

        mAvatar.Texture = mNewAvatar;
        byte[] bytes = mAvatar.Texture.EncodeToPNG();
        mAvatarString = Convert.ToBase64String(bytes);
        
        if(Cache.Instance.OnAvatarChanged != null) {
            Cache.Instance.OnAvatarChanged.Invoke(mAvatar.Texture);
        }
    }

    public override void Undo() {
        mAvatar.Texture = mLastAvatar;
        if (Cache.Instance.OnAvatarChanged != null) {
            Cache.Instance.OnAvatarChanged.Invoke(mAvatar.Texture);
        }
    }

    public override void MakeBackendCall(Action<BackendResponse, Texture2D> callback) {
        Backend.Instance.UserSetAvatar(Cache.Instance.User.DeviceID, ref mAvatarString, callback);
    }

    /// <summary>
    /// The server's texture overwrites the one set in Execute before it is saved; no avatar event
    /// is fired here.
    /// </summary>
    public override void HandleRetrievedObject(Texture2D retrievedObject) {
        base.HandleRetrievedObject(retrievedObject);
        mAvatar.Texture = retrievedObject;
        AvatarHandler handler = new AvatarHandler();
        handler.SaveToDisk(mUser.DeviceID, mAvatar.Texture, true);
    }

}
