// Stand-in for UnityEngine.EventSystems (pointer events; no UI raycasting).
namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        // Never null: one plain instance stands for the scene's event system.
        public static EventSystem current { get; set; } = new EventSystem();

        // No UI raycasting here, so the pointer is never over a UI element.
        public bool IsPointerOverGameObject()
        {
            return false;
        }
    }

    public class PointerEventData
    {
        public int pointerId;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
