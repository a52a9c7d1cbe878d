/*
 * Shows an avatar texture on a RawImage and fades it in through the CanvasGroup. Textures come
 * either from the Cache singleton's current avatar or from an AvatarHandler load by ID, and every
 * path ends in UpdateAvatar. With IsUserAvatar set, Init subscribes to the cache's change event
 * and OnDestroy unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage), typeof(CanvasGroup))]
public class AvatarController : MonoBehaviour {
    private static readonly float FADE_TIME = 0.3f;

    public bool IsUserAvatar;
    public bool forceDownload = false;

    private RawImage mAvatar;
    private CanvasGroup mCanvasGroup;
    private string mLastAvatarToLoad;
    private bool mReferencesTaken;
    
    void Awake() {
        GetReferences();
    }

    void OnDestroy() {
        if (IsUserAvatar) {
            Singleton<Cache>.Instance.OnAvatarChanged.RemoveListener(UpdateAvatar);
        }
    }

    public void Init() {
        // Fetching references here as well as in Awake lets Init work in either call order, and
        // GetReferences looks them up only once.
        GetReferences();
        if (IsUserAvatar) {
            var texture = Singleton<Cache>.Instance.Avatar;
            UpdateAvatar(texture);
            Singleton<Cache>.Instance.OnAvatarChanged.AddListener(UpdateAvatar);
        }
    }

    public void Clear() {
        UpdateAvatar(null);
    }

    public void LoadUserAvatar() {
        UpdateAvatar(Singleton<Cache>.Instance.Avatar);
    }

    public void LoadAvatar(string userID) {
        mLastAvatarToLoad = userID;
        var handler = new AvatarHandler();
        // Differs from LoadOpponentAvatar only in the second argument, which is false here and
        // true there.
        handler.LoadAvatar(userID, false, UpdateAvatar, true, false, forceDownload);
    }

    public void LoadOpponentAvatar(string opponentID) {
        mLastAvatarToLoad = opponentID;
        var handler = new AvatarHandler();
        handler.LoadAvatar(opponentID, true, UpdateAvatar, true, false, forceDownload);
    }

    void UpdateAvatar(Texture2D avatar) {
        GetReferences();
        if (avatar != null) {
            mAvatar.enabled = true;
            mAvatar.texture = avatar;
            // Alpha is reset before the tween so each new texture fades in over 0.3 seconds, even
            // when one is already showing.
            mCanvasGroup.alpha = 0f;
            mCanvasGroup.AlphaTo(1f, FADE_TIME, null, 0f);
        } else {
            mAvatar.enabled = false;
        }
    }

    void GetReferences() {
        if (!mReferencesTaken) {
            mAvatar = GetComponent<RawImage>();
            mCanvasGroup = GetComponent<CanvasGroup>();
            mReferencesTaken = true;
        }
    }
}
