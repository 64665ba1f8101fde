// Stand-in for UnityEngine.EventSystems: the EventSystem keeps "current"; nothing is ever selected and
// there is no raycasting: the host presses buttons itself, so no pointer is ever over the UI.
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

        public bool IsPointerOverGameObject() { return false; }
    }
}
