/*
 * Swaps the button's child image between the opened and closed sprites on each click, starting
 * from closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonChatController : MonoBehaviour
{
    public Sprite closedChatSprite;
    public Sprite openedChatSprite;

    private bool isOpened;
    private Image imageBtn;

    #region UnityFunctions
    void Start()
    {
        // Expects the Image to sit on the button's first child.
        imageBtn = this.transform.GetChild(0).GetComponent<Image>();
        isOpened = false;
    }

    public void OnButtonClick()
    {
        if (!isOpened)
        {
            imageBtn.sprite = openedChatSprite;
            isOpened = true;
        }
        else
        {
            imageBtn.sprite = closedChatSprite;
            isOpened = false;
        }
    }
    #endregion
}
