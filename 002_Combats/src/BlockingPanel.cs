/*
 * Shows and hides a full-screen blocker by fading a CanvasGroup with iTween and switching its
 * raycast blocking, so input is blocked as soon as Show runs and released as soon as Hide runs. A
 * fade-out ends by deactivating the group's object, and Show reactivates it at zero alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockingPanel : MonoBehaviour {

    public CanvasGroup CanvasGroup;
    public Text Message;
    public float FadeSpeed;

    private static readonly string TWEEN_NAME = "Fade Tween";

    void Awake() {
        gameObject.Init();
    }

    [ContextMenu("Show")]
    public void Show(string message = "", bool immediate = false) {
        if (message != null)
            Message.text = message;

        // An inactive panel is set to transparent before it is activated, so the fade starts from
        // zero rather than from an old alpha.
        if (!CanvasGroup.gameObject.activeSelf) {
            CanvasGroup.alpha = 0;
            CanvasGroup.gameObject.SetActive(true);
        }

        CanvasGroup.blocksRaycasts = true;
        PanelAlphaTo(1, immediate);
    }

    [ContextMenu("Hide")]
    public void Hide(bool immediate = false) {
        CanvasGroup.blocksRaycasts = false;
        PanelAlphaTo(0, immediate);
    }

    private void PanelAlphaTo(float value, bool immediate) {
        string onComplete = value == 0 ? "DisablePanel" : "DoNothing";
        // Stopping the named tween first keeps a fade-in and a fade-out from running at once.
        // iTween calls UpdatePanelAlpha and the completion method by name, so renaming them breaks
        // the fade.
        iTween.StopByName(gameObject, TWEEN_NAME);

        if (immediate) {
            UpdatePanelAlpha(value);

            if (value == 0)
                DisablePanel();
        } else iTween.ValueTo(gameObject, iTween.Hash("from", CanvasGroup.alpha,
                                                      "to", value,
                                                      "name", TWEEN_NAME,
                                                      "speed", FadeSpeed,
                                                      "onupdate", "UpdatePanelAlpha",
                                                      "oncomplete", onComplete));
    }

    private void UpdatePanelAlpha(float value) {
        CanvasGroup.alpha = value;
    }

    private void DisablePanel() {
        CanvasGroup.gameObject.SetActive(false);
    }
}
