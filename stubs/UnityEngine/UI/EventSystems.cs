// Stand-in for Unity's UnityEngine.EventSystems (EventSystem, pointer event data and handlers); nothing is raycast.
namespace UnityEngine.EventSystems {
    public class UIBehaviour : MonoBehaviour {
    }

    public class EventSystem : UIBehaviour {
        public static EventSystem current { get; set; }

        // Stand-in only: the host or a test says whether the pointer is over UI.
        public static bool pointerOverUI;

        public int pixelDragThreshold = 10;

        static EventSystem() { Engine.Resetting += () => { current = null; pointerOverUI = false; }; }

        void OnEnable() { current = this; }

        void OnDisable() {
            if (current == this) current = null;
        }

        public bool IsPointerOverGameObject() { return pointerOverUI; }
        public bool IsPointerOverGameObject(int pointerId) { return pointerOverUI; }
    }

    // The host makes one to send a press, release or drag to the handlers below.
    public class PointerEventData {
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
