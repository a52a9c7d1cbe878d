/*
 * Counts a slider bar down in real time from timeLeft toward zero, with totalTime as the slider's
 * maximum. When time runs out it raises barEvent with itself. Start begins the countdown with the
 * inspector values.
 */
using UnityEngine;

public class PowerUpBarController : MonoBehaviour
{
	public bool countingDown;

	public PowerUpCountDownFinished barEvent;

	public BarController bc;

	public float totalTime = 10000f;

	public float timeLeft = 500f;

	public int buildingId = 24135135;

	private void Start()
	{
		if (bc == null)
		{
			Debug.LogWarning("Please asign in Editor mode the bar controller to improve performance");
			bc = transform.GetChild(0).GetComponent<BarController>();
		}
		StartCountingDown(totalTime, timeLeft);
	}

	public void StartCountingDown(float totalTime, float timeLeft)
	{
		countingDown = true;
		this.totalTime = totalTime;
		this.timeLeft = timeLeft;
	}

	private void Update()
	{
		UpdateBar();
	}

	private void UpdateBar()
	{
		if (countingDown)
		{
			// Unscaled time keeps counting while Time.timeScale is 0. The bar is not redrawn on
			// the frame the countdown finishes.
			timeLeft -= Time.unscaledDeltaTime;
			if (timeLeft <= 0f)
			{
				FinishCountDown();
				return;
			}
			bc.barSlider.maxValue = totalTime;
			bc.barSlider.value = timeLeft;
		}
	}

	private void FinishCountDown()
	{
		countingDown = false;
		barEvent.Invoke(this);
	}
}
