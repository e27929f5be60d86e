/*
 * Records at pointer-down whether mouse button 1, the secondary button, is held; pointer-up does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TestPressureTouchController : MonoBehaviour {

    bool pressureTouch = false;
    public void OnPointerDown(BaseEventData data)
    {
        pressureTouch = Input.GetMouseButton(1);
    }

    public void OnPointerUp(BaseEventData data)
    {
        
    }

}
