// Stand-in for UnityEngine.EventSystems: the EventSystem keeps "current"; nothing is ever selected (the host
// presses buttons itself), and the pointer is over the UI where a graphic would catch it.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return enabled && gameObject.activeInHierarchy; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current;

        public GameObject currentSelectedGameObject { get { return null; } }

        protected virtual void OnEnable() { current = this; }
        protected virtual void OnDisable() { if (current == this) current = null; }

        // The pointer (the mouse, which the host moves with the finger) is over an active graphic that takes
        // raycasts, on a canvas whose own GraphicRaycaster is enabled.
        public bool IsPointerOverGameObject()
        {
            var corners = new Vector3[4];
            Vector2 p = Input.mousePosition;
            foreach (var g in FindObjectsOfType<UI.Graphic>())
            {
                var canvas = Canvas.Of(g.transform);
                var raycaster = canvas == null ? null : canvas.GetComponent<UI.GraphicRaycaster>();
                if (!g.raycastTarget || !g.IsActive() || raycaster == null || !raycaster.IsActive()) continue;
                g.rectTransform.GetWorldCorners(corners);
                Vector2 a = canvas.WorldToScreen(corners[0]), b = canvas.WorldToScreen(corners[2]);
                if ((p.x - a.x) * (p.x - b.x) <= 0 && (p.y - a.y) * (p.y - b.y) <= 0) return true;   // between opposite corners
            }
            return false;
        }
    }
}
