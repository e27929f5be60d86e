/*
 * Forwards every pointer and drag event to TouchBehaviour.Instance unchanged, with true as the
 * pointer-down flag and no sleep check.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchInputHandler : MonoBehaviour, IDragHandler, IPointerUpHandler, IEndDragHandler, IBeginDragHandler, IPointerDownHandler, IPointerClickHandler
{
    public void OnDrag(PointerEventData eventData)
    {
        TouchBehaviour.Instance.OnDrag(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        TouchBehaviour.Instance.OnPointerUp(eventData);
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        TouchBehaviour.Instance.OnEndDrag(eventData);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        TouchBehaviour.Instance.OnBeginDrag(eventData);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        TouchBehaviour.Instance.OnPointerDown(eventData, true);
    }

    /// <summary>
    /// Clicks are received but ignored.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
    }
}
