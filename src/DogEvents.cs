/*
 * Dog state events as sealed BaseEvent subclasses; each static Call builds a new instance from its
 * arguments and passes it to InternalCall. The two buff events carry a BuffType plus either a bool
 * or an old and a new int value. OnDeath, OnRevive, OnFailDigStone, OnFailDigAnyProblem and
 * OnSleep carry nothing.
 */
using MiriZa.SDK.ExEvent;
using UnityEngine;

public class DogEvents
  {
    #region OnChageTempBuffState
    public sealed class OnChageTempBuffState : BaseEvent
    {
      public BuffType type;
      /// <summary>
      /// New on or off state of the temporary buff named by type.
      /// </summary>
      public bool value;

      public OnChageTempBuffState(BuffType type, bool value)
      {
        this.type = type;
        this.value = value;
      }

      public static void Call(
        BuffType type,
        bool value)
      {
        InternalCall(new OnChageTempBuffState(type, value));
      }
    }
    #endregion

    #region OnChageWearBuffState
    public sealed class OnChageWearBuffState : BaseEvent
    {
      public BuffType type;
      /// <summary>
      /// Value before the change; newValue holds the value after it.
      /// </summary>
      public int oldValue;
      public int newValue;

      public OnChageWearBuffState(BuffType type, int oldValue, int newValue)
      {
        this.type = type;
        this.oldValue = oldValue;
        this.newValue = newValue;
      }

      public static void Call(
        BuffType type,
        int oldValue,
        int newValue)
      {
        // Arguments are stored unchanged in the order type, oldValue, newValue.
        InternalCall(new OnChageWearBuffState(type, oldValue, newValue));
      }
    }
    #endregion

    #region OnDeath
    public sealed class OnDeath : BaseEvent
    {
      public static void Call()
      {
        InternalCall(new DogEvents.OnDeath());
      }
    }
    #endregion

    #region OnRevive
    public sealed class OnRevive : BaseEvent
    {
      public static void Call()
      {
        InternalCall(new DogEvents.OnRevive());
      }
    }
    #endregion

    #region OnFailDigStone
    public sealed class OnFailDigStone : BaseEvent
    {
      public static void Call()
      {
        InternalCall(new DogEvents.OnFailDigStone());
      }
    }
    #endregion

    #region OnFailDigAnyProblem
    public sealed class OnFailDigAnyProblem : BaseEvent
    {
      public static void Call()
      {
        InternalCall(new DogEvents.OnFailDigAnyProblem());
      }
    }
    #endregion

    #region OnSleep
    public sealed class OnSleep : BaseEvent
    {
      public static void Call()
      {
        InternalCall(new DogEvents.OnSleep());
      }
    }
    #endregion
  }
