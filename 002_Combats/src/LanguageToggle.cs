/*
 * Keeps a language code for a toggle and shows that same code, unchanged, as the toggle's label.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageToggle : MonoBehaviour
{
    [Header("Static Content")]
    public Text LanguageLabel;

    [Header("Dynamic Content")]
    public string LanguageCode;

    public void Init(string languageCode)
    {
        LanguageCode = languageCode;
        LanguageLabel.text = LanguageCode;
    }
}
