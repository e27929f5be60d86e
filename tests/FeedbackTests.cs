/*
 * Builds each effect by hand on hidden game objects, activates it, and runs frames to check
 * animation names, sprites, colours, volumes and the clip an AudioSource holds. HealScreen, Cloud
 * and Ambience assemble the heal screen, the no-money cloud and the distance-based ambience.
 * GameSource reads SoundsController's private soundSource so a test can see what it plays. Clip
 * makes silent clips of exact length, so the ends of clips line up with frame counts.
 */
using System.Collections.Generic;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

/// <summary>The dog's feedback overlays and the sound routing.</summary>
public class FeedbackTests : GameTest
{
    /// <summary>
    /// Adds the component to an inactive object, so its Awake and OnEnable wait until the object is
    /// activated.
    /// </summary>
    static T Hidden<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    static AudioClip Clip(string name, float seconds)
    {
        // 1000 samples per second: 1f gives 1000 samples, a clip of exactly one second.
        return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
    }

    static AudioSource GameSource(SoundsController sounds)
    {
        // Reads the private field soundSource by reflection, so renaming that field breaks these
        // tests at run time.
        return (AudioSource)typeof(SoundsController).GetField("soundSource", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sounds);
    }

    static Transform Dog()
    {
        GameObject dog = new GameObject("Dog");
        dog.AddComponent<DogBehaviour>().dogAnimator.skeleton = dog.AddComponent<SkeletonAnimation>();
        return dog.transform;
    }

    HealScreenController HealScreen()
    {
        Create<SoundsController>();
        SkeletonAnimation anim = Hidden<SkeletonAnimation>("HealScreen");
        HealScreenController heal = anim.gameObject.AddComponent<HealScreenController>();
        heal.anim = anim;
        heal.smokeAnimator = new GameObject("Smoke");
        heal.smokeAnimator.SetActive(false);
        return heal;
    }

    [Fact]
    public void HealScreenComesInThenLoopsItsIdle()
    {
        HealScreenController heal = HealScreen();
        heal.Show(true);
        // Show starts the in animation at once.
        Assert.Equal("in", heal.anim.AnimationName);
        List<string> played = new List<string>();
        // Records the name of every animation started from here on.
        heal.anim.state.Start += e => played.Add(e.Animation.Name);

        Frames(11);
        // Within 11 frames in has ended and Idol has started; after that the screen keeps starting
        // Idol or Action.
        Assert.Equal(new[] { "Idol" }, played);
        Frames(50);
        Assert.True(played.Count >= 5);
        Assert.All(played, name => Assert.Contains(name, new[] { "Idol", "Action" }));
    }

    [Fact]
    public void HealScreenHidesThroughOutWithoutGoingBackToIdle()
    {
        HealScreenController heal = HealScreen();
        heal.Show(false);
        Frames(5);
        // Hide starts Out and shows the smoke; eleven frames later the screen is off.
        heal.Hide(false);
        Assert.Equal("Out", heal.anim.AnimationName);
        Assert.True(heal.smokeAnimator.activeSelf);
        Frames(11);
        Assert.False(heal.gameObject.activeSelf);
    }

    NoGoldCloudBehaviour Cloud(out AudioSource source, out AudioClip bark)
    {
        SoundsController sounds = Create<SoundsController>();
        bark = Clip("bark", 1f);
        // All three dog reactions map to the same bark, so whichever one the cloud plays,
        // source.clip is bark.
        sounds.sounds = new[]
        {
            new SoundsController.SoundEntry { type = AudioTypes.DOG_REACTION_2, clips = new[] { bark } },
            new SoundsController.SoundEntry { type = AudioTypes.DOG_REACTION_3, clips = new[] { bark } },
            new SoundsController.SoundEntry { type = AudioTypes.DOG_REACTION_4, clips = new[] { bark } }
        };
        source = GameSource(sounds);
        NoGoldCloudBehaviour cloud = Hidden<NoGoldCloudBehaviour>("Cloud");
        cloud.animator = cloud.gameObject.AddComponent<Animator>();
        cloud.goldSprite = new GameObject("Gold");
        cloud.crystalSprite = new GameObject("Crystal");
        return cloud;
    }

    [Fact]
    public void NoMoneyCloudShowsWithASoundAndReversesAfterThreeAndAHalfSeconds()
    {
        AudioSource source;
        AudioClip bark;
        NoGoldCloudBehaviour cloud = Cloud(out source, out bark);
        // Show(true) shows the gold sprite and hides the crystal one.
        cloud.Show(true);
        Assert.True(cloud.gameObject.activeSelf);
        Assert.True(cloud.goldSprite.activeSelf);
        Assert.False(cloud.crystalSprite.activeSelf);
        Assert.True(cloud.animator.GetCurrentAnimatorStateInfo(0).IsName("CloudAnim"));
        Assert.Same(bark, source.clip);
        Assert.True(source.isPlaying);

        // The cloud is still in CloudAnim after 34 frames and in CloudAnimReverse by 36.
        Frames(34);
        Assert.True(cloud.animator.GetCurrentAnimatorStateInfo(0).IsName("CloudAnim"));
        Frames(2);
        Assert.True(cloud.animator.GetCurrentAnimatorStateInfo(0).IsName("CloudAnimReverse"));
    }

    [Fact]
    public void NoMoneyCloudIgnoresShowWhileItPlays()
    {
        AudioSource source;
        AudioClip bark;
        NoGoldCloudBehaviour cloud = Cloud(out source, out bark);
        cloud.Show(true);
        Frames(15);
        // After 15 frames the one-second bark has ended; a Show while the cloud still plays
        // changes no sprite and starts no sound.
        cloud.Show(false);
        Assert.False(source.isPlaying);
        Assert.False(cloud.crystalSprite.activeSelf);
        Frames(21);
        Assert.True(cloud.animator.GetCurrentAnimatorStateInfo(0).IsName("CloudAnimReverse"));

        // Once the reverse animation runs, Show is accepted again: the crystal shows and the bark
        // plays.
        cloud.Show(false);
        Assert.True(cloud.crystalSprite.activeSelf);
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void TextColourFadesFromStartToEnd()
    {
        MeshColorChanger changer = Hidden<MeshColorChanger>("Text");
        changer.mesh = changer.gameObject.AddComponent<TextMesh>();
        changer.startColor = new Color(1f, 0f, 0f, 1f);
        changer.endColor = new Color(0f, 0f, 1f, 1f);
        changer.time = 1f;
        changer.gameObject.SetActive(true);
        // Activation puts the start colour, red, on the mesh.
        Assert.Equal(1f, changer.mesh.color.r);

        changer.StartToEndColor();
        Frames(5);
        // Midway, blue is between 0.3 and 0.7; after 12 frames the colour is pure blue, with red
        // at 0.
        Assert.InRange(changer.mesh.color.b, 0.3f, 0.7f);
        Frames(7);
        Assert.Equal(0f, changer.mesh.color.r);
        Assert.Equal(1f, changer.mesh.color.b);
    }

    [Fact]
    public void OutputSetterRoutesTheSourceToItsMixerGroupAndRemovesItself()
    {
        SoundsController sounds = Create<SoundsController>();
        // Three groups, of which OutputTypes.UI selects the third.
        sounds.mixerGroups = new[] { new AudioMixerGroup(), new AudioMixerGroup(), new AudioMixerGroup() };
        AudioSourceOutputSetter setter = Create<AudioSourceOutputSetter>();
        setter.type = SoundsController.OutputTypes.UI;
        GameObject go = setter.gameObject;
        Frames(1);
        Assert.Same(sounds.mixerGroups[2], go.GetComponent<AudioSource>().outputAudioMixerGroup);
        // After one frame the setter has routed the source and removed its own component.
        Assert.Null(go.GetComponent<AudioSourceOutputSetter>());
    }

    RandomAudioSourceDistance Ambience(Transform dog, Vector3 position, bool autoWork)
    {
        RandomAudioSourceDistance ambience = Hidden<RandomAudioSourceDistance>("Ambience");
        ambience.transform.position = position;
        ambience.source = ambience.GetComponent<AudioSource>();
        ambience.dogTransform = dog;
        ambience.maxDistance = 10f;
        ambience.autoWork = autoWork;
        ambience.randomClips = new[] { Clip("birds", 5f) };
        ambience.gameObject.SetActive(true);
        return ambience;
    }

    [Fact]
    public void AmbienceVolumeFollowsTheDistanceToTheDog()
    {
        Transform dog = Dog();
        RandomAudioSourceDistance ambience = Ambience(dog, new Vector3(5f, 0f, 0f), true);
        ambience.StartPlay(Clip("wind", 5f));
        // A distance of 5 out of a maxDistance of 10 gives a volume of 1 - 5/10 = 0.5.
        Assert.Equal(0.5f, ambience.source.volume, 3);

        // At (-6, 0, 0) the dog is 11 away, beyond 10, so the volume is 0.
        dog.position = new Vector3(-6f, 0f, 0f);
        Frames(1);
        Assert.Equal(0f, ambience.source.volume);
    }

    [Fact]
    public void OnlyAnAmbienceThatWorksByItselfPicksARandomClipWhenItsClipEnds()
    {
        Transform dog = Dog();
        RandomAudioSourceDistance auto = Ambience(dog, Vector3.zero, true);
        RandomAudioSourceDistance manual = Ambience(dog, Vector3.zero, false);
        auto.StartPlay(Clip("wind", 1f));
        manual.StartPlay(Clip("wind", 1f));
        // After 15 frames both one-second clips have ended: the auto one has moved on to
        // randomClips[0] and is playing, while the manual one stays stopped.
        Frames(15);
        Assert.Same(auto.randomClips[0], auto.source.clip);
        Assert.True(auto.source.isPlaying);
        Assert.False(manual.source.isPlaying);
    }
}
