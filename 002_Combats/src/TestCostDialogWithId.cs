/*
 * Two seconds after Start, calls ShowCostDialog on the DefaultDialogManager singleton with the
 * inspector dialog id and cost, and with empty handlers.
 */
using UnityEngine;
using UnityEngine.Events;

public class TestCostDialogWithId : MonoBehaviour
{
	private DefaultDialogManager dm;
	public Dialogs.DialogId dialogId;
	public int cost;

	void Start()
	{
		dm = Singleton<DefaultDialogManager>.Instance;
		Invoke("Test", 2f);
	}

	void Test()
	{
		dm.ShowCostDialog(dialogId, cost, AcceptTest, DeclineTest);
	}

	public void AcceptTest()
	{
	}

	public void DeclineTest()
	{
	}
}
