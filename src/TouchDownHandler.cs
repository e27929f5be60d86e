/*
 * Forwards pointer and drag events to the shared TouchBehaviour, with false as the pointer-down
 * flag. While SleepController.SLEEPING_BY_LOWEN is set, begin-drag and drag events are dropped.
 * Pointer-up and end-drag still pass through, so a drag that started earlier can still finish.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchDownHandler : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerUpHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        TouchBehaviour.Instance.OnPointerDown(eventData, false);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        TouchBehaviour.Instance.OnPointerUp(eventData);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (SleepController.SLEEPING_BY_LOWEN)
            return;
        TouchBehaviour.Instance.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (SleepController.SLEEPING_BY_LOWEN)
            return;
        TouchBehaviour.Instance.OnDrag(eventData);
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        TouchBehaviour.Instance.OnEndDrag(eventData);
    }
}
