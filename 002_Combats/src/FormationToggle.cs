/*
 * Keeps a toggle's fade in step with its on/off state and raises OnToggleActivated only when the
 * toggle is switched on. Awake sets the starting alpha, so a toggle that starts off is already
 * dimmed.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle), typeof(CanvasGroup))]
public class FormationToggle : MonoBehaviour
{
	private static readonly float TWEEN_TIME = 0.3f;
	private static readonly float INACTIVE_ALPHA = 0.6f;

	public ToggleEvent OnToggleActivated;
	public Formation Formation;

	private Toggle mToggle;
	private CanvasGroup mCanvasGroup;

	private void Awake()
	{
		mCanvasGroup = GetComponent<CanvasGroup>();
		mToggle = GetComponent<Toggle>();

		mToggle.onValueChanged.AddListener(OnToggleChange);
		ChangeVisuals(mToggle.isOn);
	}

	private void OnToggleChange(bool value)
	{
		ChangeVisuals(value);
		// Switching off only dims the toggle, so listeners hear about a formation only when it is
		// picked.
		if (value && OnToggleActivated != null)
		{
			OnToggleActivated(this);
		}
	}

	private void ChangeVisuals(bool isActive)
	{
		float alpha = isActive ? 1f : INACTIVE_ALPHA;
		mCanvasGroup.AlphaTo(alpha, TWEEN_TIME, null, 0);
	}
}
