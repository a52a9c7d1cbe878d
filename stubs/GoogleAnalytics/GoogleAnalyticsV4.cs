// Stand-in for Google Analytics for Unity: writes each hit to the log and keeps nothing else.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public string bundleVersion;
	public bool dryRun;

	public void StartSession()
	{
		Debug.Log("Analytics session start (version " + bundleVersion + ")");
	}

	public void LogScreen(string title)
	{
		Debug.Log("Analytics screen: " + title);
	}

	public void LogEvent(EventHitBuilder builder)
	{
		Debug.Log("Analytics " + builder);
	}

	public void LogTransaction(TransactionHitBuilder builder)
	{
		Debug.Log("Analytics " + builder);
	}

	public void LogItem(ItemHitBuilder builder)
	{
		Debug.Log("Analytics " + builder);
	}
}
