/*
 * Declares serializable UnityEvent subclasses, one per payload type. Backend responses,
 * construction and training processes, fighters, formations, tutorial steps and avatar textures
 * each pass one argument. Resource events pass a generator together with an int, and swap events
 * pass two fighters.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[System.Serializable]
public class BackendResponseEvent : UnityEvent<BackendResponse> { }
[System.Serializable]
public class BuildingEvent : UnityEvent<ConstructionProcess> { }
[System.Serializable]
public class FighterEvent : UnityEvent<Fighter> { }
[System.Serializable]
public class TrainingEvent : UnityEvent<TrainingProcess> { }
[System.Serializable]
public class TeamFormationEvent : UnityEvent<Formation> { }
[System.Serializable]
public class ResourceEvent : UnityEvent<ResourceGenerator, int> { }
[System.Serializable]
public class SwapFightersEvent : UnityEvent<Fighter, Fighter> { }
[System.Serializable]
public class TutorialEvent : UnityEvent<TutorialStep> { }
[System.Serializable]
public class AvatarEvent : UnityEvent<Texture2D> { }
