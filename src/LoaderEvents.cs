/*
 * Declares OnWindowShow, an event carrying a window GameObject in its read-only type property;
 * Call wraps it and passes it to InternalCall.
 */
using MiriZa.SDK.ExEvent;
using UnityEngine;

public class LoaderEvents
  {
    public sealed class OnWindowShow : BaseEvent
    {
      public OnWindowShow(GameObject type)
      {
        this.type = type;
      }

      public GameObject type { get; private set; }

      public static void Call(GameObject window)
      {
        InternalCall(new OnWindowShow(window));
      }
    }
  }
