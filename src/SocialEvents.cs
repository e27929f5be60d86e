/*
 * Two events: AnaliticsEvent carries a code string and a Hashtable of parameters, and
 * RegisterPushes carries nothing. Each Call passes a new instance to InternalCall.
 */
using System.Collections;
using MiriZa.SDK.ExEvent;
using UnityEngine;

public class SocialEvents
  {
    #region AnaliticsEvent
    public sealed class AnaliticsEvent : BaseEvent
    {
      public string code;
      public System.Collections.Hashtable param;

      public AnaliticsEvent(string code, System.Collections.Hashtable param)
      {
        this.code = code;
        // Keeps the Hashtable reference it is given, not a copy.
        this.param = param;
      }

      public static void Call(string code, System.Collections.Hashtable param)
      {
        InternalCall(new AnaliticsEvent(code, param));
      }
    }
    #endregion

    #region RegisterPushes
    public sealed class RegisterPushes : BaseEvent
    {
      public static void Call()
      {
        InternalCall(new RegisterPushes());
      }
    }
    #endregion
  }
