/*
 * Two seconds after Start, calls ShowCostDialog on the DefaultDialogManager singleton with the
 * inspector title id, text and cost in Shields, and with empty handlers.
 */
using UnityEngine;
using UnityEngine.Events;

public class TestCostDialog : MonoBehaviour
{
	private DefaultDialogManager dm;
	public string titleId;
	public string buyText;
	public int cost;

	void Start()
	{
		dm = Singleton<DefaultDialogManager>.Instance;
		Invoke("Test", 2f);
	}

	void Test()
	{
		dm.ShowCostDialog(titleId, buyText, cost, AcceptTest, DeclineTest, Resource.Shields);
	}

	public void AcceptTest()
	{
	}

	public void DeclineTest()
	{
	}
}
