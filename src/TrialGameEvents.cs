/*
 * Two payload-free events, OnVideoAddTime and OnCheckTrialStarted; each Call casts a new instance
 * to BaseEvent and passes it to InternalCall.
 */
using MiriZa.SDK.ExEvent;
using UnityEngine;

public class TrialGameEvents
  {
    #region OnVideoAddTime
    public sealed class OnVideoAddTime : BaseEvent
    {
      public static void Call()
      {
        InternalCall((BaseEvent) new OnVideoAddTime());
      }
    }
    #endregion

    #region OnCheckTrialStarted
    public sealed class OnCheckTrialStarted : BaseEvent
    {
      public static void Call()
      {
        InternalCall((BaseEvent) new OnCheckTrialStarted());
      }
    }
    #endregion
  }
