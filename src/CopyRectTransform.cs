/*
 * CopyRectTo copies the anchors, anchored position and size delta from rectTransform onto copyTo
 * and returns copyTo. Pivot, rotation and scale are left untouched.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(RectTransform))]
public class CopyRectTransform : MonoBehaviour
{
    public RectTransform original;

    public static RectTransform CopyRectTo(RectTransform copyTo, RectTransform rectTransform)
    {
        copyTo.anchorMin = rectTransform.anchorMin;
        copyTo.anchorMax = rectTransform.anchorMax;
        copyTo.anchoredPosition = rectTransform.anchoredPosition;
        copyTo.sizeDelta = rectTransform.sizeDelta;
        return copyTo;
    }
}
