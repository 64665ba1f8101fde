/*
 * Sets GridLayoutGroup cell sizes so the cells fill this RectTransform. Along the constrained
 * axis, the space after padding and spacing is split among constraintCount cells. Along the other
 * axis, the space is divided by the number of lines the children need. Flexible grids are left
 * unchanged, and it runs only from the context menu.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (GridLayoutGroup))]
[ExecuteInEditMode]
public class GridLayoutMaximiser : MonoBehaviour
{
    GridLayoutGroup gridLayoutGroup;

    [ContextMenu("Set sizes")]
    void SetSizes()
    {
        if (gridLayoutGroup == null)
            gridLayoutGroup = GetComponent<GridLayoutGroup>();

        var rows = 0;
        var cols = 0;

        switch (gridLayoutGroup.constraint)
        {
            case GridLayoutGroup.Constraint.Flexible:
                return;
            case GridLayoutGroup.Constraint.FixedColumnCount:
                cols = gridLayoutGroup.constraintCount;
                break;
            case GridLayoutGroup.Constraint.FixedRowCount:
                rows = gridLayoutGroup.constraintCount;
                break;
            default:
                throw new System.ArgumentOutOfRangeException(gridLayoutGroup.constraint.ToString());
        }

        var padding = gridLayoutGroup.padding;
        var spacing = gridLayoutGroup.spacing;

        var available = ((RectTransform) transform).rect.size - new Vector2(padding.horizontal, padding.vertical);

        var width = 0f;
        var height = 0f;

        if (cols > 0)
        {
            // Example: available width 300, 3 columns, spacing 10 gives (300 - 20) / 3, about
            // 93.3.
            width = (available.x - (cols - 1)*spacing.x) / cols;
            // The line count is the ceiling of children divided by columns: 7 children in 3
            // columns gives 3 rows. With no children the divisor is zero, which gives an infinite
            // height.
            height = available.y / (transform.childCount / cols + (transform.childCount%cols != 0 ? 1 : 0));
        }
        else if (rows > 0)
        {
            height = (available.y - (rows - 1)*spacing.y)/rows;
            width = available.x / (transform.childCount / rows + (transform.childCount % rows != 0 ? 1 : 0));
        }
        
        gridLayoutGroup.cellSize = new Vector2(width, height);
    }
}
