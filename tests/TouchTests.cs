/*
 * Tests that touch input drives TouchBehaviour. Touch creates the behaviour with a hidden circle
 * and records each new direction in turns, and At builds pointer data at a screen point. The tests
 * feed pointer and drag calls through the input handlers or straight to the behaviour, then check
 * the recorded directions, the circle, and a raycaster that a move switches off.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Touch input.</summary>
public class TouchTests : GameTest
{
    TouchBehaviour touch;
    readonly List<Direction> turns = new List<Direction>();

    void Touch()
    {
        touch = Create<TouchBehaviour>();
        touch.circle = new GameObject("Circle");
        touch.circle.SetActive(false);
        // Only the new direction is kept; the previous one is ignored.
        touch.OnDirectionChange += (now, before) => turns.Add(now);
    }

    static PointerEventData At(float x, float y)
    {
        // Only the position is set; the event system is left null.
        return new PointerEventData(null) { position = new Vector2(x, y) };
    }

    [Fact]
    public void PointerAndDragEventsReachTheTouch()
    {
        Touch();
        TouchInputHandler input = Create<TouchInputHandler>();
        input.OnPointerDown(At(500, 500));
        Assert.True(touch.circle.activeSelf);
        input.OnBeginDrag(At(510, 500));
        // Dragging 100 to the right records Right, then 200 down records Down, and ending the
        // touch records Undefined.
        input.OnDrag(At(600, 500));
        input.OnDrag(At(600, 300));
        input.OnEndDrag(At(600, 300));
        input.OnPointerUp(At(600, 300));
        Assert.Equal(new[] { Direction.Right, Direction.Down, Direction.Undefined }, turns);
        Assert.False(touch.circle.activeSelf);
    }

    [Fact]
    public void DragsAreDroppedWhileTheDogSleepsFromLowEnergy()
    {
        Touch();
        GameObject dog = new GameObject("Dog");
        dog.AddComponent<DogBehaviour>().dogAnimator.skeleton = dog.AddComponent<SkeletonAnimation>();
        SleepController sleep = Create<SleepController>();
        TouchDownHandler handler = Create<TouchDownHandler>();
        // While the dog sleeps from low energy, a 200-unit drag to the right records no direction
        // and the circle is hidden at the end.
        sleep.SleepByLowEnergy();
        handler.OnPointerDown(At(500, 500));
        handler.OnBeginDrag(At(510, 500));
        handler.OnDrag(At(700, 500));
        Assert.Empty(turns);
        handler.OnEndDrag(At(700, 500));
        Assert.False(touch.circle.activeSelf);

        sleep.WakeUp();
        // After waking, the same drag records Right, here without a begin-drag call.
        handler.OnPointerDown(At(500, 500));
        handler.OnDrag(At(700, 500));
        Assert.Equal(new[] { Direction.Right }, turns);
    }

    [Fact]
    public void RaycasterIsOffDuringAMoveUnlessKeptOnFromOutside()
    {
        Touch();
        GameObject canvas = new GameObject("Canvas");
        // The canvas stays inactive until DisableOnMove is set, so the disabler's Awake and
        // OnEnable already see the flag.
        canvas.SetActive(false);
        GraphicRaycaster raycaster = canvas.AddComponent<GraphicRaycaster>();
        canvas.AddComponent<RaycastDisabler>().DisableOnMove = true;
        canvas.SetActive(true);
        RaycastDisabler disabler = canvas.GetComponent<RaycastDisabler>();
        disabler.SetOutSideValue(false);
        Assert.True(raycaster.enabled);

        touch.OnPointerDown(At(500, 500), false);
        touch.OnDrag(At(700, 500));
        // A drag turns the raycaster off; an outside value of true turns it back on, and once that
        // is cleared the end of the drag turns it on again.
        Assert.False(raycaster.enabled);
        disabler.SetOutSideValue(true);
        Assert.True(raycaster.enabled);
        disabler.SetOutSideValue(false);
        touch.OnEndDrag(At(700, 500));
        Assert.True(raycaster.enabled);
    }
}
