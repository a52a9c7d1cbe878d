/*
 * Lets the player pick an image from the device album or camera and returns it as a Texture2D or
 * as a base64 PNG string. A public PickImage stores one of the two callbacks and then calls
 * CheckPermissions. On Android, CheckPermissions requests any missing storage and camera
 * permissions and continues only once both answers are in; on other platforms it continues at
 * once. The private PickImage shows the HUD blocker, chooses the media source from the granted
 * permissions and opens the native picker. PickImageFinishedCoroutine then optionally crops and
 * downsizes, hides the blocker, restores focus and sleep settings, and calls the stored callback
 * before clearing it.
 */
using System;
using System.Collections;
using AndroidPermissionGranter;
using UnityEngine;
using VoxelBusters.NativePlugins;

public class ImagePickHandler : Singleton<ImagePickHandler> {
    /// <summary>
    /// Default length in pixels for the shorter image side after Resize.
    /// </summary>
    private const int RESIZE_MIN_SIZE = 200;

    /// <summary>
    /// Must exist in the scene when Awake runs, since every pick path calls SetStrict on it.
    /// </summary>
    private ApplicationFocusManager mFocusManager;
    /// <summary>
    /// Only one of these two callbacks is set at a time. The coroutine delivers to whichever is
    /// non-null and then clears both.
    /// </summary>
    private Action<Texture2D, PickImageFinishReason> mTextureCallback;
    private Action<string, PickImageFinishReason> mStringCallback;
    private bool mResize;
    private bool mCrop;
    private int mResizeMinSize;

    /// <summary>
    /// Each flag is set once that permission's answer is known, either because it was already
    /// granted or because its request callback fired; TryToPickImage waits for both.
    /// </summary>
    private bool isExternalStoragePermissionSet;
    private bool isCameraPermissionSet;


    /// <summary>
    /// Localisation keys looked up through Configuration.Localization, not display text.
    /// </summary>
    static readonly string PROCESSING_IMAGE = "904.text.processing.avatar";
    
    static readonly string GALLERY_PERMISSION_RATIONALE =  "1000.text.read.external.storage";

    static readonly string CAMERA_PERMISSION_RATIONALE = "1000.text.read.external.storage";

    static readonly string GALLERY_OR_CAMERA_PERMISSION_RATIONALE =  "1000.text.read.external.storage";

    void Awake() {
        mFocusManager = FindObjectOfType<ApplicationFocusManager>();
    }

    /// <summary>
    /// Setting the texture callback clears the string one, so the result goes only to this caller.
    /// A second call before completion replaces the stored callback.
    /// </summary>
    public void PickImage(Action<Texture2D, PickImageFinishReason> callback, bool crop = true, bool resize = true, int resizeMinSize = RESIZE_MIN_SIZE) {
        mTextureCallback = callback;
        mStringCallback = null;

        CheckPermissions(
            () => {
                PickImage(crop, resize, resizeMinSize);
            });
    }

    public void PickImage(Action<string, PickImageFinishReason> callback, bool crop = true, bool resize = true, int resizeMinSize = RESIZE_MIN_SIZE) {
        mStringCallback = callback;
        mTextureCallback = null;

        CheckPermissions(
            () => {
                PickImage(crop, resize, resizeMinSize);
            });
    }

    /// <summary>
    /// The options are kept in fields because the picker result arrives later, in
    /// PickImageFinished.
    /// </summary>
    void PickImage(bool crop, bool resize, int resizeMinSize) {
        mResize = resize;
        mCrop = crop;
        mResizeMinSize = resizeMinSize;

        // The blocker stays up until PickImageFinishedCoroutine hides it, including on the
        // no-permission path below.
        Singleton<HudController>.Instance.Blocker.Show(string.Empty, true);

        NPBinding.UI.SetPopoverPointAtLastTouchPosition();

        // Keeps the screen awake while the picker and image processing run. It is reset to the
        // system setting one frame after the callback.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // The focus setting changed here is restored by PickImageFinishedCoroutine with
        // SetStrict(true, false, true).
        mFocusManager.SetStrict(false, true, false);

        // Storage plus camera gives BOTH, storage alone gives ALBUM, and camera alone gives
        // CAMERA.
        eImageSource source;
        if(PermissionGranter.CheckPermission(Permission.READ_EXTERNAL_STORAGE)) {
            if(PermissionGranter.CheckPermission(Permission.CAMERA)) {
                source = eImageSource.BOTH;
            } else {
                source = eImageSource.ALBUM;
            }
        } else if(PermissionGranter.CheckPermission(Permission.CAMERA)) {
            source = eImageSource.CAMERA;
        } else {
            Debug.LogError("No permissions granted to access media", this);
            // Goes through the normal finish path, so the blocker, focus state and sleep timeout
            // are restored and the caller receives Failed.
            PickImageFinished(ePickImageFinishReason.FAILED, null);

            return;
        }
        // PickImageFinished receives the picker's reason and image.
        NPBinding.MediaLibrary.PickImage(source, 1f, PickImageFinished);
    }

    void PickImageFinished(ePickImageFinishReason reason, Texture2D image) {
        StartCoroutine(PickImageFinishedCoroutine(reason, image));
    }

    /// <summary>
    /// Cropping runs before resizing, so with both enabled the resize works on a square.
    /// </summary>
    IEnumerator PickImageFinishedCoroutine(ePickImageFinishReason reason, Texture2D image) {
        string avatarString = null;
        PickImageFinishReason finishReason = PickImageFinishReason.Invalid;

        // A non-null image whose reason is not SELECTED keeps finishReason Invalid and is passed
        // on uncropped and unresized.
        if(image != null) {
            string processingImage = Singleton<Configuration>.Instance.Localization.GetText(PROCESSING_IMAGE);
            Singleton<HudController>.Instance.Blocker.Message.text = processingImage;

            if(reason == ePickImageFinishReason.SELECTED) {
                finishReason = PickImageFinishReason.Selected;

                if(mCrop) {
                    image = CropToMinSize(image);
                }

                if(mResize) {
                    // Waits for the resize to complete before the image is delivered.
                    yield return StartCoroutine(Resize(image, mResizeMinSize));
                }
            }
        } else {
            // With no image, cancel and failure map to their own reasons and anything else maps to
            // Invalid.
            switch(reason) {
                case ePickImageFinishReason.CANCELLED:
                    finishReason = PickImageFinishReason.Canceled;
                    break;
                case ePickImageFinishReason.FAILED:
                    finishReason = PickImageFinishReason.Failed;
                    break;

                default:
                    finishReason = PickImageFinishReason.Invalid;
                    break;
            }
        }

        Singleton<HudController>.Instance.Blocker.Hide(false);
        mFocusManager.SetStrict(true, false, true);

        // The texture callback takes precedence. The string path encodes the image to PNG and then
        // to base64, and leaves avatarString null when there is no image.
        if(mTextureCallback != null) {
            mTextureCallback(image, finishReason);
        } else if(mStringCallback != null) {
            if(image != null) {
                byte[] avatarBytes = image.EncodeToPNG();
                avatarString = Convert.ToBase64String(avatarBytes);
            }
            mStringCallback(avatarString, finishReason);
        }

        // Cleared so that a later completion cannot reach an old caller.
        mTextureCallback = null;
        mStringCallback = null;

        // Waits one frame before restoring the sleep timeout.
        yield return null;

        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    /// <summary>
    /// Downscales so that the shorter side becomes resizeMinSize while keeping proportions; images
    /// already at or below that size are left alone. Example: 800x600 with 200 gives a scale of
    /// 200/600, so the width is floor(266.67) = 266 and the height is 200.
    /// </summary>
    IEnumerator Resize(Texture2D texture, int resizeMinSize) {
        bool finished = false;

        float minSize = Mathf.Min(texture.width, texture.height);

        if(resizeMinSize < minSize) {
            float scaleFactor = texture.width < texture.height ? ((float)resizeMinSize / texture.width) : ((float)resizeMinSize / texture.height);

            int width = Mathf.FloorToInt(texture.width * scaleFactor);
            int height = Mathf.FloorToInt(texture.height * scaleFactor);

            // Completion is reported through this callback, and the WaitUntil below checks the
            // flag each frame.
            TextureScale.Point(texture, width, height, () => {
                finished = true;
            });
        } else {
            finished = true;
        }

        yield return new WaitUntil(() => finished == true);
    }

    /// <summary>
    /// Copies a centred square, whose side is the shorter dimension, into a new texture. Example:
    /// for 800x600, minSize is 600 and halfMinSize is 300, so the offsets are x = 400 - 300 = 100
    /// and y = 300 - 300 = 0, and columns 100 to 699 and rows 0 to 599 are copied.
    /// </summary>
    Texture2D CropToMinSize(Texture2D texture) {
        Texture2D newTexture = null;

        int minSize = Mathf.Min(texture.width, texture.height);

        int newWidth = minSize;
        int newHeight = minSize;

        int halfMinSize = Mathf.FloorToInt(minSize / 2f);
        int centerWidth = Mathf.FloorToInt(texture.width / 2f) - halfMinSize;
        int centerHeight = Mathf.FloorToInt(texture.height / 2f) - halfMinSize;

        Color[] newTexturePixels = texture.GetPixels(centerWidth, centerHeight, newWidth, newHeight);
        newTexture = new Texture2D(newWidth, newHeight);
        newTexture.SetPixels(newTexturePixels);
        newTexture.Apply();

        return newTexture;
    }

    /// <summary>
    /// On Android, requests each missing permission separately, showing a rationale dialog first
    /// when the platform asks for one. TryToPickImage decides what to do once both answers are
    /// known. On other platforms the callback runs straight away.
    /// </summary>
    public void CheckPermissions(Action callbackOnFinish) {
        if(Application.platform == RuntimePlatform.Android) {

            Localisation localisation = Singleton<Configuration>.Instance.Localization;
            // Reset on every call so that answers from an earlier pick do not count.
            isExternalStoragePermissionSet = false;
            isCameraPermissionSet = false;
            bool externalStoragePermission = PermissionGranter.CheckPermission(Permission.READ_EXTERNAL_STORAGE);
            bool cameraPermission = PermissionGranter.CheckPermission(Permission.CAMERA);
            mFocusManager.SetStrict(false, false, true);

            if(!externalStoragePermission) {
                Action grantExternalStoragePermission = () => {
                    PermissionGranter.GrantPermission(Permission.READ_EXTERNAL_STORAGE,
                        (permissionID, isGranted) => {
                            // The lambdas capture these locals, so a later grant callback sees the
                            // other permission's updated value.
                            externalStoragePermission = isGranted;
                            isExternalStoragePermissionSet = true;
                            TryToPickImage(externalStoragePermission, cameraPermission, callbackOnFinish);
                        }
                    );
                };

                if(PermissionGranter.ShouldShowRequestPermissionRationale(Permission.READ_EXTERNAL_STORAGE)) {
                    PermissionGranter.ShowAlertDialog((response) => { grantExternalStoragePermission(); },
                        localisation.GetText(GALLERY_PERMISSION_RATIONALE), localisation.GetText(Localisation.ACCEPT));
                } else {
                    grantExternalStoragePermission();
                }

            } else {
                isExternalStoragePermissionSet = true;
            }

            if(!cameraPermission) {
                Action grantCameraPermission = () => {
                    PermissionGranter.GrantPermission(Permission.CAMERA,
                        (permissionId, isGranted) => {
                            cameraPermission = isGranted;
                            isCameraPermissionSet = true;
                            TryToPickImage(externalStoragePermission, cameraPermission, callbackOnFinish);
                        }
                    );
                };

                if(PermissionGranter.ShouldShowRequestPermissionRationale(Permission.CAMERA)) {

                    PermissionGranter.ShowAlertDialog((response) => { grantCameraPermission(); },
                        localisation.GetText(CAMERA_PERMISSION_RATIONALE), localisation.GetText(Localisation.ACCEPT));
                } else {
                    grantCameraPermission();
                }

            } else {
                isCameraPermissionSet = true;
            }

            // Handles the case where both permissions were already granted. If a request is still
            // pending, this call does nothing and the grant callback calls it again.
            TryToPickImage(externalStoragePermission, cameraPermission, callbackOnFinish);
        } else {
            callbackOnFinish();
        }
    }

    /// <summary>
    /// Acts only once both permission flags are set. If at least one permission is granted, the
    /// pick continues. If none is granted, a dialog is shown whose positive answer opens the app
    /// settings screen, and the pick is not started.
    /// </summary>
    private void TryToPickImage(bool externalStoragePermission, bool cameraPermission, Action callbackOnFinish) {
        if(isExternalStoragePermissionSet && isCameraPermissionSet) {
            if(externalStoragePermission || cameraPermission) {
                callbackOnFinish();
            } else {
                Localisation localisation = Singleton<Configuration>.Instance.Localization;
                PermissionGranter.ShowAlertDialog((response) => {
                    if(response == DialogResponse.Positive) {
                        PermissionGranter.OpenAppSettingsScreen();
                    }
                },
                localisation.GetText(GALLERY_OR_CAMERA_PERMISSION_RATIONALE), localisation.GetText(Localisation.ACCEPT), localisation.GetText(Localisation.CANCEL));
            }
        }

    }
}
