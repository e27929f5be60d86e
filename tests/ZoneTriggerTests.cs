/*
 * Drives the dog's zone triggers by calling their enter and exit callbacks directly, with the
 * dog's collider or with a stranger's. World builds the dog, the map, the sleep and death
 * controllers and an inactive progress bar, and Zone creates a zone tied to that bar and lets it
 * start. The tests then check the bar against moving, stopping, sleeping and leaving. They also
 * check a complex trigger's group animation through Fired, the quest bush's minute timer, and a
 * named trigger's listener.
 */
using System.Collections.Generic;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ZoneTriggerTests : GameTest
{
    DogBehaviour dog;
    Collider2D dogCollider;
    ProgressBarController bar;

    /// <summary>
    /// The dog awake on an empty map, and a progress bar not shown yet. Sleep is allowed, as at the
    /// start of a run (a destroyed TutorialSceneController of an earlier test forbids it).
    /// </summary>
    void World()
    {
        TutorialSceneController.CAN_SLEEP = true;
        Create<Map>();
        // Static sizes, so they stay set for any later test in the same run.
        MapController.MAP_WIDTH = 12;
        MapController.MAP_HEIGTH = 20;
        Create<SleepController>();
        Create<DeathContoller>();
        dog = Create<DogBehaviour>();
        dog.dogAnimator.skeleton = dog.gameObject.AddComponent<SkeletonAnimation>();
        dogCollider = dog.gameObject.AddComponent<BoxCollider2D>();
        dog.gameObject.AddComponent<PlayerController>();
        bar = Create<ProgressBarController>();
        bar.slider = bar.gameObject.AddComponent<Slider>();
        // Set to 40 so that reading 0 after the enter proves the zone reset it.
        bar.slider.value = 40;
        bar.gameObject.SetActive(false);
        Frames(1);
    }

    T Zone<T>() where T : SimpleAnimatorTrigger
    {
        T zone = Create<T>();
        zone.progressBar = bar;
        // One frame so the zone's start-up has run before a test enters it.
        Frames(1);
        return zone;
    }

    [Fact]
    public void IdlingInAZoneShowsTheBarAtZeroAndMovingHidesIt()
    {
        World();
        SimpleAnimatorTrigger zone = Zone<SimpleAnimatorTrigger>();

        zone.OnTriggerEnter2D(dogCollider);
        Assert.True(bar.gameObject.activeSelf);
        Assert.Equal(0f, bar.slider.value);

        // While the dog is inside, moving hides the bar and stopping shows it again.
        dog.Move(Direction.Right);
        Assert.False(bar.gameObject.activeSelf);
        dog.JustStopDog();
        Assert.True(bar.gameObject.activeSelf);

        zone.OnTriggerExit2D(dogCollider);
        Assert.False(bar.gameObject.activeSelf);
        // After leaving, the same move and stop must leave the bar hidden.
        dog.Move(Direction.Right);
        dog.JustStopDog();
        Assert.False(bar.gameObject.activeSelf);
    }

    [Fact]
    public void ZonesWaitForWakingAndGoneOrFixedZonesDoNotReact()
    {
        World();
        SimpleAnimatorTrigger zone = Zone<SimpleAnimatorTrigger>();
        // Asleep, the enter is held back; the wake-up then shows the bar for the dog still inside.
        Singleton<SleepController>.Instance.SleepFromButton();
        zone.OnTriggerEnter2D(dogCollider);
        Assert.False(bar.gameObject.activeSelf);
        Singleton<SleepController>.Instance.WakeUp();
        Assert.True(bar.gameObject.activeSelf);

        // A zone destroyed with the dog inside (a location change) no longer answers a wake-up.
        Object.Destroy(zone.gameObject);
        // Hidden first, so any answer to the next wake-up would show up as an active bar.
        bar.gameObject.SetActive(false);
        Singleton<SleepController>.Instance.SleepFromButton();
        Singleton<SleepController>.Instance.WakeUp();
        Assert.False(bar.gameObject.activeSelf);

        // HideStateFix ignores enters.
        ExtendedAnimatorTrigger fixedZone = Zone<ExtendedAnimatorTrigger>();
        fixedZone.HideStateFix = true;
        fixedZone.OnTriggerEnter2D(dogCollider);
        Assert.False(bar.gameObject.activeSelf);
    }

    [Fact]
    public void AComplexTriggerShowsAndHidesItsWholeGroup()
    {
        World();
        ComplexTrigger[] group = new ComplexTrigger[3];
        for (int i = 0; i < group.Length; i++)
        {
            GameObject go = new GameObject("complex" + i);
            // Inactive while its fields are set, so the component's Awake and OnEnable run only at
            // SetActive(true), with Group, Animator and the strings in place.
            go.SetActive(false);
            group[i] = go.AddComponent<ComplexTrigger>();
            // Groups 7, 7 and 8: the third is the control that must not react to group 7's zone.
            group[i].Group = i < 2 ? 7 : 8;
            group[i].Animator = go.AddComponent<Animator>();
            group[i].ShowHideStrings = new[] { "Show", "Hide" };
            go.SetActive(true);
        }

        group[0].OnTriggerEnter2D(new GameObject("stone").AddComponent<BoxCollider2D>());
        Assert.False(Fired(group[1], "Show"));
        group[0].OnTriggerEnter2D(dogCollider);
        Assert.True(Fired(group[1], "Show"));
        Assert.False(Fired(group[2], "Show"));
        group[0].OnTriggerExit2D(dogCollider);
        // Leaving hides both members of group 7.
        Assert.True(Fired(group[0], "Hide") && Fired(group[1], "Hide"));
    }

    /// <summary>Whether the trigger's animator was given that trigger (the stand-in keeps the set ones).</summary>
    static bool Fired(ComplexTrigger trigger, string name)
    {
        // GetField returns null if Animator has no such field, and the cast and lookup below would
        // then throw.
        FieldInfo triggers = typeof(Animator).GetField("triggers", BindingFlags.NonPublic | BindingFlags.Instance);
        return ((HashSet<string>)triggers.GetValue(trigger.Animator)).Contains(name);
    }

    [Fact]
    public void TreeProgressInTheBushStartsItsMinuteAgain()
    {
        QuestBushTrigger bush = Create<QuestBushTrigger>();
        // A null collider: the bush reacts to the enter without checking what entered.
        bush.OnTriggerEnter2D(null);
        Frames(30, 1f);
        // Taking each frame as 1f, the progress at 30 restarts the minute, so 59 more is still
        // short of it and 61 passes it; without the restart, 30 + 59 would already be over a
        // minute.
        AchievementEvents.OnProgressAdd.Call(AchievementConditionTypes.PEE_ON_TREE, 1);
        Frames(59, 1f);
        Assert.False(QuestBushTrigger.minuteWaited);
        Frames(2, 1f);
        Assert.True(QuestBushTrigger.minuteWaited);
    }

    [Fact]
    public void ThePlayerEnteringANamedTriggerTellsTheListener()
    {
        World();
        TopBlockController block = Create<TopBlockController>();
        block.cover = new GameObject("cover");
        GameObject t1 = new GameObject("T1");
        // The block is T1's Target; it answers the dog's enter and exit by hiding and showing its
        // cover.
        t1.AddComponent<TriggerBehaviour>().Target = block.gameObject;
        Frames(1);

        // SendMessage calls OnTriggerEnter2D by name on T1's components, as a contact would; a
        // stone's collider leaves the cover on.
        t1.SendMessage("OnTriggerEnter2D", new GameObject("stone").AddComponent<BoxCollider2D>());
        Assert.True(block.cover.activeSelf);
        t1.SendMessage("OnTriggerEnter2D", dogCollider);
        Assert.False(block.cover.activeSelf);
        t1.SendMessage("OnTriggerExit2D", dogCollider);
        Assert.True(block.cover.activeSelf);
    }
}
