/*
 * Unity component whose Start and Update hooks are both empty.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DefaultPanelManager : MonoBehaviour {
	private void Start () {
	}

	private void Update () {
	}
}
