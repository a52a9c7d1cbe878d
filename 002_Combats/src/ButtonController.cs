/*
 * Forwards a click to HudEventManager with the inspector's hudEvent or one the caller passes in.
 */
using static UIEvents;
using UnityEngine;
using UnityEngine.UI;

public class ButtonController : MonoBehaviour {
    public HudEvents hudEvent;

    public void OnButtonClick() {
        OnButtonClick(hudEvent);
    }

    public void OnButtonClick(HudEvents hudEvent) {
        HudEventManager.TriggerEvent(hudEvent);
    }
}
