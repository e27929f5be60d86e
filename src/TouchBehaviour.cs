using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Receives the player's touches (TouchInputHandler, TouchDownHandler). Dragging away from where
/// the finger went down holds a Direction (OnDirectionChange tells the change), which drives the
/// dog each physics step; the touch circle marks where the finger went down. A tap without a drag
/// on a touch that may open it opens the item panel there.
/// </summary>
public class TouchBehaviour : MonoBehaviour
{
    public static TouchBehaviour Instance;

    public GameObject circle;
    /// <summary>Screen pixels the finger must move before a direction is held.</summary>
    public float deadZone = 30f;

    /// <summary>The new direction, then the old one.</summary>
    public event Action<Direction, Direction> OnDirectionChange;

    private Direction _direction = Direction.Undefined;
    private bool _pressed;
    private bool _dragged;
    private bool _canOpenPanel;
    private bool _circleHidden;
    private Vector2 _downPosition;

    void Awake()
    {
        Instance = this;
    }

    public void OnPointerDown(PointerEventData eventData, bool canOpenPanel)
    {
        _pressed = true;
        _dragged = false;
        _canOpenPanel = canOpenPanel;
        _downPosition = eventData.position;
        if (!_circleHidden)
        {
            circle.transform.position = eventData.position;
            circle.SetActive(true);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _dragged = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!_pressed)
            return;
        _dragged = true;
        Vector2 delta = eventData.position - _downPosition;
        if (delta.magnitude < deadZone)
            SetDirection(Direction.Undefined);
        else if (Mathf.Abs(delta.x) >= Mathf.Abs(delta.y))
            SetDirection(delta.x > 0 ? Direction.Right : Direction.Left);
        else
            SetDirection(delta.y > 0 ? Direction.Up : Direction.Down);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Release();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        bool tap = _pressed && !_dragged && _canOpenPanel;
        Release();
        if (!tap)
            return;
        Rect canvas = InterfaceController.instance.mainUiCanvas.GetComponent<RectTransform>().rect;
        Singleton<ItemPanelController>.Instance.Open(new Vector2(
            (eventData.position.x / Screen.width - 0.5f) * canvas.width,
            (eventData.position.y / Screen.height - 0.5f) * canvas.height));
    }

    /// <summary>Touches still move the dog, but the circle no longer shows.</summary>
    public void HideCircle()
    {
        _circleHidden = true;
        circle.SetActive(false);
    }

    public void ShowCircle()
    {
        _circleHidden = false;
    }

    /// <summary>Drops the current touch, as when the item panel takes it over.</summary>
    public void DisableTouchCircle()
    {
        Release();
    }

    /// <summary>
    /// Drives the dog one step the held way. The item panel calls it each frame while open, when
    /// time may stand still.
    /// </summary>
    public void FixedUpdate()
    {
        if (DogBehaviour.instance != null)
            DogBehaviour.instance.Move(_direction);
    }

    private void Release()
    {
        _pressed = false;
        _dragged = false;
        circle.SetActive(false);
        SetDirection(Direction.Undefined);
    }

    private void SetDirection(Direction direction)
    {
        if (direction == _direction)
            return;
        Direction old = _direction;
        _direction = direction;
        if (OnDirectionChange != null)
            OnDirectionChange(direction, old);
    }
}
