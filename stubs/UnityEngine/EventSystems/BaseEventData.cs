// Stand-ins for UnityEngine.EventSystems.BaseEventData and PointerEventData: the data the event
// system hands to its handlers (the host or a test calls the handlers as the engine would).
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }
}
