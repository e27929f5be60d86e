/*
 * Tutorial events as sealed BaseEvent subclasses whose static Call builds a new instance and
 * passes it to InternalCall. OnWearState carries a WearBehaviour, its WearState and a
 * WearShopWindowElement. OnStartWearShopWindow carries the bottom and back button objects, and
 * OnClickWearButton and OnFinishTutorialText carry nothing.
 */
using MiriZa.SDK.ExEvent;
using UnityEngine;

public class TutorialEvents
  {
    #region OnClickWearButton
    public sealed class OnClickWearButton : BaseEvent
    {
      public static void Call()
      {
        InternalCall(new OnClickWearButton());
      }
    }
    #endregion

    #region OnWearState
    public sealed class OnWearState : BaseEvent
    {
      /// <summary>
      /// These payload properties are set only by the constructor.
      /// </summary>
      public WearBehaviour Wear { get; private set; }

      public WearState State { get; private set; }

      public WearShopWindowElement Element { get; private set; }

      public OnWearState(WearBehaviour wear, WearState state, WearShopWindowElement element)
      {
        this.Wear = wear;
        this.State = state;
        this.Element = element;
      }

      public static void Call(
        WearBehaviour wear,
        WearState state,
        WearShopWindowElement element)
      {
        InternalCall(new OnWearState(wear, state, element));
      }
    }
    #endregion

    #region OnStartWearShopWindow
    public sealed class OnStartWearShopWindow : BaseEvent
    {
      public GameObject BottomButton { get; private set; }

      public GameObject BackButton { get; private set; }

      /// <summary>
      /// Buttons are taken in the order bottom, then back, matching Call's parameters.
      /// </summary>
      public OnStartWearShopWindow(GameObject bottomButton, GameObject backButton)
      {
        this.BottomButton = bottomButton;
        this.BackButton = backButton;
      }

      public static void Call(GameObject bottomButton, GameObject backButton)
      {
        InternalCall(new OnStartWearShopWindow(bottomButton, backButton));
      }
    }
    #endregion

    #region OnFinishTutorialText
    public sealed class OnFinishTutorialText : BaseEvent
    {
      public static void Call()
      {
        InternalCall(new OnFinishTutorialText());
      }
    }
    #endregion
  }
