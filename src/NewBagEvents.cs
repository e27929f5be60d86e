/*
 * Two payload-free events, OnShowBagPanel and OnHidewBagPanel; each static Call creates a new
 * instance and passes it to InternalCall.
 */
using MiriZa.SDK.ExEvent;
using UnityEngine;

public class NewBagEvents
  {
    #region OnShowBagPanel
    public sealed class OnShowBagPanel : BaseEvent
    {
      public static void Call()
      {
        InternalCall(new NewBagEvents.OnShowBagPanel());
      }
    }
    #endregion

    #region OnHidewBagPanel
    public sealed class OnHidewBagPanel : BaseEvent
    {
      public static void Call()
      {
        InternalCall(new NewBagEvents.OnHidewBagPanel());
      }
    }
    #endregion
  }
