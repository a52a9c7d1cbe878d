/*
 * Subscribes to every listed die's shown-number event at start and keeps a running sum of all
 * numbers reported.
 */
using UnityEngine;
using DiceMaster;

public class TestDiceRegister : MonoBehaviour {
    public Dice[] dice;
    private int total;

    void Start()
    {
        foreach (var d in dice)
        {
            d.onShowNumber.AddListener(RegisterNumber);
        }
    }

    public void RegisterNumber(int number)
    {
        total += number;
    }
}
