/*
 * The in-game notifications: short texts shown over the game, one row each, that fade out by
 * themselves. The rows are spawned under this object from the row prefab. The ids below are the
 * localisation ids of the texts that the game shows here.
 */
using UnityEngine;

public class Notifications : Singleton<Notifications>
{
	public static readonly string CANT_BUILD = "500.text.notification.cant.build";
	public static readonly string CONSTRUCTION_COMPLETE = "500.text.notification.construction.complete";
	public static readonly string CONSTRUCTION_UPGRADED = "500.text.notification.construction.upgraded";
	public static readonly string TRAINING_FINISHED = "500.text.notification.training.finished";
	public static readonly string ATTACK_FAILED = "500.text.notification.attack.failed";
	public static readonly string OPPONENT_ATTACK_FAILED = "500.text.notification.opponent.attack.failed";

	[Header("Prefabs")]
	public NotificationRow NotificationRowPrefab;

	/// <summary>
	/// Shows a text, already localised, in a new row.
	/// </summary>
	public void ShowNotification(string text)
	{
		NotificationRow row = NotificationRowPrefab.Spawn(transform);
		row.transform.localScale = Vector3.one;
		row.OnRemoval += OnRowRemoved;
		row.Init(text);
	}

	/// <summary>
	/// The row is recycled after this: it is let go, to be spawned again clean.
	/// </summary>
	private void OnRowRemoved(NotificationRow row)
	{
		row.OnRemoval -= OnRowRemoved;
	}
}
