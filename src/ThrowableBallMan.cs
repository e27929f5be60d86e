/*
 * Plays a one-shot Spine Throw animation, invokes the caller's callback on every Spine event the
 * skeleton raises, and goes back to a looping Idle when Throw ends or completes. The handlers are
 * attached from Start onward and detached on disable, so ThrowBall has to set the callback before
 * any event fires.
 */
using System;
using Spine.Unity;
using UnityEngine;

public class ThrowableBallMan : MonoBehaviour {
    public SkeletonAnimation animation;
    private Action callback;

    public void ThrowBall(Action callback) {
        this.callback = callback;
        animation.loop = false;
        animation.AnimationName = "Throw";
    }

    private bool started;

    void Start() {
        started = true;
        // OnEnable is called by hand here because Unity's first OnEnable runs before Start, while
        // started is still false, so it subscribed nothing.
        OnEnable();
        animation.state.SetAnimation(0, "Idle", true);
    }

    /// <summary>
    /// Subscribes from Start on (the skeleton's state exists by then), and again on each later
    /// enable, as OnDisable unsubscribes.
    /// </summary>
    void OnEnable() {
        if (!started)
            return;
        animation.state.Event += StateOnEvent;
        animation.state.End += StateOnEnd;
        animation.state.Complete += StateOnEnd;
    }

    private void StateOnEnd(Spine.TrackEntry trackEntry) {
        // End and Complete both arrive here, so this name check keeps the completions of the
        // looping Idle from setting the animation again.
        if (trackEntry.Animation.Name.Equals("Throw")) {
            animation.loop = true;
            animation.AnimationName = "Idle";
        }
    }

    private void StateOnEvent(Spine.TrackEntry trackEntry, Spine.Event e) {
        SpawnBall();
    }

    private void SpawnBall() {
        callback.Invoke();
    }

    private void OnDisable() {
        animation.state.Event -= StateOnEvent;
        animation.state.End -= StateOnEnd;
        animation.state.Complete -= StateOnEnd;
    }
}
