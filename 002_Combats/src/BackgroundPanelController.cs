/*
 * Hides this background panel at start, then toggles it on each battle log event, so it opens and
 * closes together with the battle log dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BackgroundPanelController : MonoBehaviour
{
    private bool isActive;

    private UnityAction listener;

    void Start()
    {
        isActive = false;
        gameObject.SetActive(false);
        listener = new UnityAction(OnShowHideChat);
        HudEventManager.StartListening(UIEvents.HudEvents.UserClickOnBattleLog, listener);
    }

    public void OnShowHideChat()
    {
        isActive = !isActive;
        gameObject.SetActive(isActive);
    }   
}
