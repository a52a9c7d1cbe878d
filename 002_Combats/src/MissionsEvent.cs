/*
 * Declares a serializable UnityEvent whose listeners receive a list of Mission objects.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine.EventSystems;

[System.Serializable]
public class MissionsEvent : UnityEvent<List<Mission>> { }
