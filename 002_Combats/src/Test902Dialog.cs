/*
 * Two seconds after Start, calls ExchangeForShieldsDialog on the DefaultDialogManager singleton
 * with the inspector resource, quantity and cost, and with empty accept and decline handlers.
 */
using UnityEngine;
using UnityEngine.Events;

public class Test902Dialog : MonoBehaviour
{
	private DefaultDialogManager dm;
	public Resource resource;
	public int quantity;
	public int cost;

	void Start()
	{
		dm = Singleton<DefaultDialogManager>.Instance;
		Invoke("Test", 2f);
	}

	void Test()
	{
		dm.ExchangeForShieldsDialog(resource, quantity, cost, AcceptTest, DeclineTest);
	}

	public void AcceptTest()
	{
	}

	public void DeclineTest()
	{
	}
}
