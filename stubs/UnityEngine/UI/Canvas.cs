// Stand-in for Unity's Canvas, CanvasScaler, GraphicRaycaster and ScrollRect. Nothing is drawn or
// raycast; a root Canvas runs the layout of its hierarchy once a frame, in its LateUpdate, and
// Canvas.ForceUpdateCanvases runs every active layout at once.
// ScrollRect has no dragging: it keeps velocity and moves its content for the normalized positions.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : MonoBehaviour
    {
        public Camera worldCamera;
        public int sortingOrder;

        public static void ForceUpdateCanvases() { UI.LayoutUtility.Rebuild(null); }

        void LateUpdate()
        {
            for (var t = transform.parent; t != null; t = t.parent)
                if (t.GetComponent<Canvas>() != null) return;
            UI.LayoutUtility.Rebuild(transform);
        }
    }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
        public float matchWidthOrHeight;
    }

    public class GraphicRaycaster : UIBehaviour { }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true, vertical = true;
        public Vector2 velocity;

        public void StopMovement() { velocity = Vector2.zero; }

        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }

        // The content's and the view's extent along an axis, in the view's space (content is a child of the view).
        void Extents(int axis, out float cMin, out float cSize, out float vMin, out float vSize)
        {
            var view = viewport != null ? viewport : transform as RectTransform;
            Rect v = view.rect, c = content.rect;
            vMin = axis == 0 ? v.x : v.y;
            vSize = axis == 0 ? v.width : v.height;
            cMin = content.localPosition[axis] + (axis == 0 ? c.x : c.y);
            cSize = axis == 0 ? c.width : c.height;
        }

        float GetNormalized(int axis)
        {
            if (content == null) return 0;
            float cMin, cSize, vMin, vSize;
            Extents(axis, out cMin, out cSize, out vMin, out vSize);
            if (cSize <= vSize) return vMin > cMin ? 1 : 0;
            return (vMin - cMin) / (cSize - vSize);
        }

        void SetNormalized(float value, int axis)
        {
            if (content == null) return;
            float cMin, cSize, vMin, vSize;
            Extents(axis, out cMin, out cSize, out vMin, out vSize);
            float newMin = vMin - value * (cSize - vSize);
            var p = content.localPosition;
            p[axis] += newMin - cMin;
            content.localPosition = p;
        }
    }
}
