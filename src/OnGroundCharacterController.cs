/*
 * Plays a Spine character's idle loop or a one-shot talk, except in DIALOG_MAN or NONE tutorial
 * scenes. After a talk, the Complete handler runs the queued StartIdle once to return to idle.
 */
using System;
using Spine;
using Spine.Unity;

public class OnGroundCharacterController : Singleton<OnGroundCharacterController>
{ 
    public SkeletonAnimation anim;
    public string idle;
    public string talk;

    public OnGroundCharacterController()
    {
        Instance = this;
    }

    private void Start()
    {
        anim.state.Complete += StateOnComplete;
    }

    public void StartIdle()
    {
        if (TutorialSceneController.GetCurrentSceneType() == TutorialSceneTypes.DIALOG_MAN ||
            TutorialSceneController.GetCurrentSceneType() == TutorialSceneTypes.NONE)
            return;
        anim.state.SetAnimation(0, idle, true);
    }
    public void StartTalk()
    {
        if (TutorialSceneController.GetCurrentSceneType() == TutorialSceneTypes.DIALOG_MAN ||
            TutorialSceneController.GetCurrentSceneType() == TutorialSceneTypes.NONE)
            return;
        anim.state.SetAnimation(0, talk, false);
        // Run and cleared on the next Complete; later idle loop completions find it null.
        action = StartIdle;
    }

    private Action action;
    private void StateOnComplete(TrackEntry trackEntry)
    {
        if (action != null)
        {
            action();
            action = null;
        }
    }
}
