/*
 * Keeps a ContentSizeFitter from growing this element past its parent's width. When the preferred
 * width plus optional padding is wider than the parent, it turns the fitter off and clamps
 * sizeDelta.x; otherwise it turns the fitter on. Nothing here calls Fit, apart from the context
 * menu entry.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(ContentSizeFitter))]
public class ContentSizeFitterControl : MonoBehaviour
{
    public ContentSizeFitter fitter;
    public Transform fitContent;
    Vector2 lastGoodRect;

    private void Start()
    {
        fitter = GetComponent<ContentSizeFitter>();
    }

    [ContextMenu("Fit")]
    public void Fit()
    {
        float width = LayoutUtility.GetPreferredSize(transform as RectTransform, 0);
        float contentPadding = 0;
        Vector2 contentSizeDelta = Vector2.zero;

        if(fitContent != null)
        {
            // Padding is twice fitContent's own width, and its sizeDelta.x is later subtracted
            // twice from the clamped width.
            contentPadding = (fitContent as RectTransform).rect.size.x * 2f;
            contentSizeDelta = (fitContent as RectTransform).sizeDelta;
            width += contentPadding;
        }

        if (!fitter.enabled)
        {
            // Runs only when the fitter was off and the content now fits. The check below turns
            // the fitter back on in that case.
            if (width < (transform.parent as RectTransform).rect.size.x)
            {
                (transform as RectTransform).sizeDelta = new Vector2(-1000, (transform as RectTransform).sizeDelta.y);
            }
        }

        // Example: parent 400, width 450, content sizeDelta.x 10. The fitter is turned off and
        // sizeDelta.x becomes 400 - 20 = 380.
        if (width > (transform.parent as RectTransform).rect.size.x)
        {
            fitter.enabled = false;
            (transform as RectTransform).sizeDelta = new Vector2((transform.parent as RectTransform).rect.size.x - contentSizeDelta.x * 2f, (transform as RectTransform).sizeDelta.y);
        }
        else
        {
            fitter.enabled = true;
        }
    }
}
