/*
 * Tests for the man on the surface and the parallax background. Surface builds the shared man, his
 * voice and a dog collider, and starts one tutorial stage, since whether the man speaks depends on
 * the stage that is running. The first two tests send a trigger entry from the dog and check the
 * sound and animation; the last moves the camera and checks how far a layer follows.
 */
using Spine.Unity;
using UnityEngine;
using Xunit;

public class SurfaceTests : GameTest
{
    /// <summary>
    /// Shared with the tests once Surface has run.
    /// </summary>
    ManAudioController ear;
    OnGroundCharacterController man;
    Collider2D dog;

    /// <summary>
    /// The man on the surface with his trigger and voice, a stage of the scene tutorial of the given
    /// type running (the man only talks in one).
    /// </summary>
    void Surface(TutorialSceneTypes stage)
    {
        Create<DBController>();
        Create<InterfaceController>().screenArrow = Create<Valdavio.IngameTutorialScreenArrow>();
        // A one-second clip at 44100 Hz filed under CLICK, so the played clip can be told apart by
        // its name.
        AudioClip hello = AudioClip.Create("hello", 44100, 1, 44100, false);
        Create<SoundsController>().sounds = new[] { new SoundsController.SoundEntry { type = AudioTypes.CLICK, clips = new[] { hello } } };
        Frames(1);
        TutorialSceneController tutorial = Create<TutorialSceneController>();
        tutorial.stages = new[] { new TutorialSceneStage { type = stage } };
        TutorialSceneController.StartTutorial(stage);

        GameObject body = new GameObject("Man", typeof(SkeletonAnimation));
        man = body.AddComponent<OnGroundCharacterController>();
        man.anim = body.GetComponent<SkeletonAnimation>();
        man.idle = "idle";
        man.talk = "talk";
        ear = body.AddComponent<ManAudioController>();
        ear.man = man;
        ear.source = body.AddComponent<AudioSource>();
        ear.sounds = new[] { AudioTypes.CLICK };
        dog = new GameObject("dog").AddComponent<BoxCollider2D>();
        // A frame passes so the new components finish their set-up before a test sends the
        // trigger.
        Frames(1);
    }

    [Fact]
    public void SomethingComingToTheManHearsALineAndSeesHimTalkOnceThenIdle()
    {
        Surface(TutorialSceneTypes.SECOND_ITEM_DIALOG_TNT);
        // The trigger is sent as a message carrying the dog collider, as a physics contact would
        // deliver it.
        ear.gameObject.SendMessage("OnTriggerEnter2D", dog);
        Assert.Equal("hello", ear.source.clip.name);
        Assert.True(ear.source.isPlaying);
        Assert.Equal("talk", man.anim.AnimationName);

        // After 12 frames the talk animation has given way to idle.
        Frames(12);
        Assert.Equal("idle", man.anim.AnimationName);
    }

    [Fact]
    public void TheManKeepsSilentInTheFirstTutorialStage()
    {
        Surface(TutorialController.TutorialType.FirstInGame);
        ear.gameObject.SendMessage("OnTriggerEnter2D", dog);
        // In this stage neither a clip nor an animation is set.
        Assert.Null(ear.source.clip);
        Assert.Null(man.anim.AnimationName);
    }

    [Fact]
    public void BackgroundLayersFollowTheCameraByTheirFactor()
    {
        ParallaxCamera camera = Create<Camera>().gameObject.AddComponent<ParallaxCamera>();
        camera.tag = "MainCamera";
        ParallaxLayer far = Create<ParallaxLayer>();
        far.parallaxFactor = 0.5f;
        Frames(1);

        // Moving the camera 2 to the right gives a fullDelta of -2, and the layer with factor 0.5
        // moves half of 2, to x 1.
        camera.transform.position = new Vector3(2, 0, 0);
        Frames(1);
        Assert.Equal(-2f, camera.fullDelta);
        Assert.Equal(1f, far.transform.position.x);
    }
}
