/*
 * Republishes Unity's 2D trigger enter, stay and exit messages as C# events, so other objects can
 * react to this collider without trigger callbacks of their own.
 */
using System;
using UnityEngine;

public class ReferedTrigger : MonoBehaviour {

    public class ReferedTriggerArgs : EventArgs
    {
        public Collider2D other;
    }

    public event EventHandler<ReferedTriggerArgs> OnTriggerExit2DEvent;
    public void OnTriggerExit2D(Collider2D other)
    {
        RaiseEvent(OnTriggerExit2DEvent, other);
    }
    public event EventHandler<ReferedTriggerArgs> OnTriggerStay2DEvent;
    public void OnTriggerStay2D(Collider2D other)
    {
        RaiseEvent(OnTriggerStay2DEvent, other);
    }

    public event EventHandler<ReferedTriggerArgs> OnTriggerEnter2DEvent;
    public void OnTriggerEnter2D(Collider2D other)
    {
        RaiseEvent(OnTriggerEnter2DEvent, other);
    }

    /// <summary>
    /// Each raise builds fresh args holding the collider and passes this component as sender; with
    /// no subscribers nothing is created.
    /// </summary>
    private void RaiseEvent(EventHandler<ReferedTriggerArgs> e, Collider2D col)
    {
        if (e != null)
            e(this, new ReferedTriggerArgs { other = col });
    }
}
