// Stand-in for Unity's Canvas, CanvasScaler, GraphicRaycaster and ScrollRect. Nothing is drawn; a root
// Canvas runs the layout of its hierarchy once a frame, in its LateUpdate, and Canvas.ForceUpdateCanvases
// runs every active layout at once. A nested canvas shows as its root does: an overlay's rect covers the
// screen; any other is seen through its camera, or else the main camera, and with neither it is not on the screen.
// ScrollRect has no dragging: it keeps velocity, moves its content for the normalized positions and, each
// LateUpdate, brings content that was moved past the view's edges back (Elastic by default, as in Unity).
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : MonoBehaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public int sortingOrder;

        public static void ForceUpdateCanvases() { UI.LayoutUtility.Rebuild(null); }

        /// <summary>Stand-in only (the host's clicks, the pointer test): the nearest canvas at or above t.</summary>
        public static Canvas Of(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                var c = t.GetComponent<Canvas>();
                if (c != null) return c;
            }
            return null;
        }

        /// <summary>Stand-in only: where a world point of this canvas shows on the screen.</summary>
        public Vector2 WorldToScreen(Vector3 world)
        {
            Canvas root = this;
            for (var c = Of(transform.parent); c != null; c = Of(c.transform.parent)) root = c;
            if (root.renderMode == RenderMode.ScreenSpaceOverlay)
            {
                var rt = (RectTransform)root.transform;
                Rect r = rt.rect;
                Vector3 p = rt.InverseTransformPoint(world);
                return new Vector2((p.x - r.xMin) / r.width * Screen.width, (p.y - r.yMin) / r.height * Screen.height);
            }
            Camera cam = root.worldCamera != null ? root.worldCamera : Camera.main;
            return cam != null ? (Vector2)cam.WorldToScreenPoint(world) : new Vector2(float.NaN, float.NaN);   // no camera shows it: off the screen
        }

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
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public MovementType movementType = MovementType.Elastic;
        public float elasticity = 0.1f;

        public void StopMovement() { velocity = Vector2.zero; }

        // As Unity's ScrollRect does each LateUpdate (nothing drags here): content moved out of the view's
        // bounds goes back, at once when Clamped, with a spring of elasticity seconds when Elastic.
        void LateUpdate()
        {
            float dt = Time.unscaledDeltaTime;
            if (content == null || content == (viewport != null ? viewport : transform) || movementType == MovementType.Unrestricted || dt <= 0) return;
            for (int axis = 0; axis < 2; axis++)
            {
                if (axis == 0 ? !horizontal : !vertical) continue;
                float cMin, cSize, vMin, vSize;
                Extents(axis, out cMin, out cSize, out vMin, out vSize);
                if (cSize < vSize) { cMin -= (vSize - cSize) * content.pivot[axis]; cSize = vSize; }   // a small content keeps its pivot's place
                float toMin = vMin - cMin, toMax = vMin + vSize - (cMin + cSize), offset = 0;
                if (axis == 0) offset = toMin < -0.001f ? toMin : toMax > 0.001f ? toMax : 0;
                else offset = toMax > 0.001f ? toMax : toMin < -0.001f ? toMin : 0;
                if (offset == 0) continue;
                Vector2 p = content.anchoredPosition;
                if (movementType == MovementType.Clamped) { p[axis] += offset; velocity[axis] = 0; }
                else
                {
                    // Mathf.SmoothDamp towards the bounds, as Unity's elastic return.
                    float speed = velocity[axis], omega = 2f / Mathf.Max(0.0001f, elasticity), x = omega * dt;
                    float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x), temp = (speed - omega * offset) * dt;
                    speed = (speed - omega * temp) * exp;
                    float moved = offset + (-offset + temp) * exp;
                    if (offset > 0 == moved > offset) { moved = offset; speed = 0; }
                    p[axis] += moved;
                    velocity[axis] = Mathf.Abs(speed) < 1 ? 0 : speed;
                }
                content.anchoredPosition = p;
            }
        }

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
