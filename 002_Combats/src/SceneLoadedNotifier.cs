/*
 * Tells AnalyticsManager to hook the new scene's managers whenever enabled.
 */
using UnityEngine;

public class SceneLoadedNotifier : MonoBehaviour
{
    void OnEnable() {
        AnalyticsManager.Instance.OnSceneLoaded();
    }
}
