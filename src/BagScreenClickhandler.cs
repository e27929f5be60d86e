/*
 * A full-screen image that closes the bag panel when tapped. SetActive switches its raycast
 * target, so the catcher can be turned off without disabling the object.
 */
using Assets.Scripts.Engine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class BagScreenClickhandler : Singleton<BagScreenClickhandler>, IPointerClickHandler
{
    Image image;

    public BagScreenClickhandler()
    {
        Singleton<BagScreenClickhandler>.Instance = this;
    }

    void Start()
    {
        image = GetComponent<Image>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Singleton<NewBagPanel>.Instance.Hide(false);
    }

    public void SetActive(bool value)
    {
        // image is assigned in Start, so this must not be called before Start has run.
        image.raycastTarget = value;
    }

}
