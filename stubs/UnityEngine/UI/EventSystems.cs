// Stand-in for UnityEngine.EventSystems: the EventSystem keeps "current" and the selected object;
// there is no raycasting, so IsPointerOverGameObject answers what the host set in EventSystem.pointerOverUI.
// The host clicks a button through Button.OnPointerClick.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return enabled && gameObject.activeInHierarchy; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current;
        /// <summary>Stand-in extra: set by the host while the pointer is over a UI element.</summary>
        public static bool pointerOverUI;

        GameObject selected;
        public GameObject currentSelectedGameObject { get { return selected; } }

        protected virtual void OnEnable() { current = this; }
        protected virtual void OnDisable() { if (current == this) current = null; }

        public bool IsPointerOverGameObject() { return pointerOverUI; }
        public bool IsPointerOverGameObject(int pointerId) { return pointerOverUI; }
        public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}
