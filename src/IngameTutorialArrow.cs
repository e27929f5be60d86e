/*
 * Tutorial arrow subscribed to window show and hide events; every handler is empty, and the hide
 * handler only returns early during loading, so none of them change any state.
 */
using MiriZa.SDK.ExEvent;
using UnityEngine;

public class IngameTutorialArrow : MonoBehaviour
{
    public SpriteRenderer image;
    public void OnBecameInvisible()
    {
    }
    public void OnBecameVisible()
    {
    }

    [ExEventHandler(typeof(UIEvents.OnWindowShow))]
    protected void OnWindowShow(UIEvents.OnWindowShow e)
    {
    }

    [ExEventHandler(typeof(UIEvents.OnWindowHide))]
    protected void OnWindowHide(UIEvents.OnWindowHide e)
    {
        if (LoadingScreen.IS_LOADING_NOW)
        {
            return;
        }
    }
}
