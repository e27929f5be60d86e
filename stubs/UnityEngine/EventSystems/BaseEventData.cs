// Stand-in for UnityEngine.EventSystems.BaseEventData: the data the event system hands to its
// handlers (the host or a test calls the handlers as the engine would).
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }
}
