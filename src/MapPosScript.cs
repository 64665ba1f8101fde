using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scrolls a ScrollRect's content so a target RectTransform lines up in the viewport, shifted half
/// the viewport width to the right. SetPosToZero returns the content to the origin.
/// </summary>
public class MapPosScript : MonoBehaviour
{
    public ScrollRect scrollRect;
    public RectTransform contentPanel;
    public RectTransform viewPort;

    void Start()
    {
    }
    
    [ContextMenu("Snap")]
    public void SnapTo(RectTransform target) {
        Debug.Log("Snap to " + target, target);
        // Rebuilds layout first so the positions read below are current.
        Canvas.ForceUpdateCanvases();
        // The difference between the content and target positions, in the scroll rect's local
        // space, moves the target onto the content's reference point. Half the viewport width is
        // then added on x.
        contentPanel.anchoredPosition = (Vector2)scrollRect.transform.InverseTransformPoint(contentPanel.position)
                                        - (Vector2)scrollRect.transform.InverseTransformPoint(target.position)
                                        + Vector2.right * viewPort.rect.width / 2f;

        Debug.Log(contentPanel.anchoredPosition);
        Canvas.ForceUpdateCanvases();
    }

    public void SetPosToZero()
    {
        // Stopping inertia first keeps the scroll rect from carrying the content away from zero.
        scrollRect.StopMovement();
        contentPanel.anchoredPosition = Vector2.zero;
    }
}
