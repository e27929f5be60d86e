/*
 * Declares BuyFullGame, a payload-free event whose Call passes a new instance to InternalCall.
 */
using MiriZa.SDK.ExEvent;
using UnityEngine;
using UnityEngine.Purchasing;

public class BillingEvents
  {
    public sealed class BuyFullGame : BaseEvent
    {
      public static void Call()
      {
        InternalCall((BaseEvent) new BuyFullGame());
      }
    }
  }
