using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sizes grid cells so cols cells span the parent's width and rows cells its height; square makes
/// the height equal the width. It reruns at start and on every inspector change.
/// </summary>
public class GridScaler : MonoBehaviour
{
    RectTransform parentRect;
    public GridLayoutGroup grid;
    public bool square;
    Vector2 spacing;
    int constantCount;

    [Range(0, 1)]
    public float borders = 0.1f;
    public float cols = 3;
    public float rows = 1;

    private void Awake()
    {
        parentRect = transform.parent as RectTransform;
        grid = GetComponent<GridLayoutGroup>();
    }

    private void Start()
    {
        Fix();
    }

    private void OnValidate()
    {
        Fix();
    }

    [ContextMenu("Fix")]
    public void Fix()
    {
        // OnValidate can run before Awake caches the parent, so Fix does nothing until then.
        if(parentRect == null)
        {
            return;
        }

        // Example: a parent 900 wide with cols 3 gives cells 300 wide.
        float w = parentRect.rect.width / cols;
        float h = parentRect.rect.height / rows;
        grid.cellSize = new Vector2(w, square ? w : h);
    }
}
