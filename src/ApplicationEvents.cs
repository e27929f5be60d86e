/*
 * Application lifecycle events, each a sealed BaseEvent subclass whose static Call creates a new
 * instance and passes it to InternalCall. InitByLocation, OnLoad, OnStartMainMenu and the
 * OnFinish* events other than OnFinishFail carry no data. OnFinishFail differs: its Call builds no
 * event and instead invokes the AssetLoadingManager.OnFinish delegate with false and the reason.
 */
using MiriZa.SDK.ExEvent;
using UnityEngine;

public class ApplicationEvents
  {
    public sealed class InitByLocation : BaseEvent
    {
      public static void Call()
      {
        InternalCall(new InitByLocation());
      }
    }

    public sealed class OnLoad : BaseEvent
    {
      public static void Call()
      {
        InternalCall(new OnLoad());
      }
    }

    public sealed class OnFinishLoad : BaseEvent
    {
      public static void Call()
      {
        InternalCall(new OnFinishLoad());
      }
    }

    public sealed class OnFinishFail : BaseEvent
    {
      public ApplicationEvents.FinishFailReasons reason;

      public OnFinishFail(ApplicationEvents.FinishFailReasons reason)
      {
        this.reason = reason;
      }

      /// <summary>
      /// Does nothing when no OnFinish handler is set. Otherwise the reason goes straight to the
      /// delegate as its second argument.
      /// </summary>
      public static void Call(ApplicationEvents.FinishFailReasons reason)
      {
        if (AssetLoadingManager.OnFinish == null)
          return;
        AssetLoadingManager.OnFinish(false, reason);
      }
    }

    public sealed class OnFinishInitDB : BaseEvent
    {
      public static void Call()
      {
        InternalCall(new OnFinishInitDB());
      }
    }

    public sealed class OnFinishInitDogs : BaseEvent
    {
      public static void Call()
      {
        InternalCall(new OnFinishInitDogs());
      }
    }

    public sealed class OnFinishInitMap : BaseEvent
    {
      public static void Call()
      {
        InternalCall(new OnFinishInitMap());
      }
    }

    public sealed class OnStartMainMenu : BaseEvent
    {
      public static void Call()
      {
        InternalCall(new OnStartMainMenu());
      }
    }

    /// <summary>
    /// Reasons passed to OnFinishFail.Call; Unknown is the enum's default value 0.
    /// </summary>
    public enum FinishFailReasons
    {
      Unknown,
      AssetBundleLoadFail,
      AssetLoadFail,
    }
  }
