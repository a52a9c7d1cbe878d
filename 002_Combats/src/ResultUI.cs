/*
 * Shows each roll's value as a sentence in a UI text, which is blanked when the component wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultUI : MonoBehaviour
{

    public Text textUI;

    public void Awake()
    {
        textUI.text = string.Empty;
    }

    public void HandleResult(int v)
    {
        this.textUI.text = "You rolled a " + v + "!";
    }
}
