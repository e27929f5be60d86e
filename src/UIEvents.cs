/*
 * Window events: ShowWindow carries a window name string, OnWindowShow and OnWindowHide carry the
 * IWindow involved, and ShowPause carries nothing. Each static Call builds a new instance and
 * passes it to InternalCall.
 */
using UnityEngine;
using MiriZa.SDK.ExEvent;

public class UIEvents
  {
    public sealed class ShowWindow : BaseEvent
    {
      public ShowWindow(string window)
      {
        this.window = window;
      }

      /// <summary>
      /// Set only by the constructor.
      /// </summary>
      public string window { get; private set; }

      public static void Call(string window)
      {
        InternalCall(new ShowWindow(window));
      }
    }

    public sealed class OnWindowShow : BaseEvent
    {
      public OnWindowShow(IWindow type)
      {
        this.type = type;
      }

      /// <summary>
      /// The same IWindow given to Call; OnWindowHide exposes it the same way.
      /// </summary>
      public IWindow type { get; private set; }

      public static void Call(IWindow window)
      {
        InternalCall(new OnWindowShow(window));
      }
    }

    public sealed class OnWindowHide : BaseEvent
    {
      public OnWindowHide(IWindow type)
      {
        this.type = type;
      }

      public IWindow type { get; private set; }

      public static void Call(IWindow window)
      {
        InternalCall(new OnWindowHide(window));
      }
    }

    public sealed class ShowPause : BaseEvent
    {
      public static void Call()
      {
        InternalCall(new ShowPause());
      }
    }
  }
