/*
 * Refreshes the language flag whenever the options panel is enabled.
 */
using UnityEngine;

public class OptionsPanel : MonoBehaviour
{
    public LanguageChoosePanel languageChoosePanel;

    private void OnEnable()
    {
        languageChoosePanel.SetLangImage();
    }
}
