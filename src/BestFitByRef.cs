/*
 * Each frame, including in edit mode, gives this object's Text the same font size as a reference
 * Text. When the reference uses best fit, the size copied is the one best fit actually picked;
 * otherwise it is the reference's set font size.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(Text))]
public class BestFitByRef : MonoBehaviour 
{
    public Text referenceText;
    Text text;
    /// <summary>
    /// Last size copied, so the target Text is written only when the source size changes.
    /// </summary>
    int oldSize;

    private void Update()
    {
        if(text == null)
        {
            text = GetComponent<Text>();
        }

        if(referenceText != null)
        {
            if (referenceText.resizeTextForBestFit)
            {
                if (oldSize != referenceText.cachedTextGenerator.fontSizeUsedForBestFit)
                {
                    oldSize = referenceText.cachedTextGenerator.fontSizeUsedForBestFit;
                    text.fontSize = oldSize;
                }
            }
            else
            {
                if(oldSize != referenceText.fontSize)
                {
                    oldSize = referenceText.fontSize;
                    text.fontSize = oldSize;
                }
            }
        }
    }
}
