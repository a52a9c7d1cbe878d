/*
 * Sets this Image's sprite from the slot's sibling index, clamped to the last sprite, then
 * enlarges it by 20 units per index after a short delay.
 */
using UnityEngine;

using UnityEngine.UI;



public class ShopIllustrationChooser : MonoBehaviour
{

    public Sprite[] shopIllustrations;



    private Image image;



    public Transform slotTransform;



    // Start is called before the first frame update

    void Start()

    {

        image = GetComponent<Image>();

        Invoke("GetImage", 0.001f);



    }



    void GetImage()

    {

        image.sprite = shopIllustrations[Mathf.Clamp(slotTransform.GetSiblingIndex(), 0, shopIllustrations.Length - 1)];

        // Index 3 adds 60 to width and height.
        image.rectTransform.sizeDelta = image.rectTransform.sizeDelta + Vector2.one * 20f * slotTransform.GetSiblingIndex();

    }



}
