/*
 * Checks grandma's quest zone: Enter hands the dog's collider to both GrandmaQuestTrigger, which
 * drives the progress bar, and GrandmaAnimatorTrigger, which sets grandma's animation. Zone
 * registers an achievement, starts the quest, and makes a hidden bar whose slider is preset to 5
 * before creating the two triggers.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GrandmaZoneTests : QuestTest
{
    ProgressBarController bar;
    GrandmaQuestTrigger zone;
    GrandmaAnimatorTrigger reaction;

    void Enter(bool enter)
    {
        Collider2D dogCollider = dog.GetComponent<BoxCollider2D>();
        if (enter) { zone.OnTriggerEnter2D(dogCollider); reaction.OnTriggerEnter2D(dogCollider); }
        else { zone.OnTriggerExit2D(dogCollider); reaction.OnTriggerExit2D(dogCollider); }
    }

    void Zone()
    {
        Ach(7, AchievementConditionTypes.LOOK_FOR_BIRD, 3);
        Start(2256);
        bar = new GameObject("bar").AddComponent<ProgressBarController>();
        bar.slider = bar.gameObject.AddComponent<Slider>();
        bar.slider.value = 5;
        bar.gameObject.SetActive(false);
        zone = Create<GrandmaQuestTrigger>();
        zone.progressBarAchievement = bar;
        reaction = Create<GrandmaAnimatorTrigger>();
    }

    [Fact]
    public void TheBarShowsWhileTheDogIdlesAndGrandmaJumpsOnlyWhenAnAwardWaits()
    {
        Zone();
        Enter(true);
        // On entry the preset 5 drops to 0, the progress made so far, and grandma speaks.
        Assert.Equal(new object[] { true, 0f, "Speak" }, new object[] { bar.gameObject.activeSelf, bar.slider.value, grandma.anim.AnimationName });
        // Walking hides the bar, and stopping shows it again while the dog is still inside.
        dog.Move(Direction.Right);
        Assert.False(bar.gameObject.activeSelf);
        dog.JustStopDog();
        Assert.True(bar.gameObject.activeSelf);
        Enter(false);
        Assert.Equal(new object[] { false, "Idle" }, new object[] { bar.gameObject.activeSelf, grandma.anim.AnimationName });
        // Adding the 3 LOOK_FOR_BIRD progress that Zone asked of the achievement leaves an award
        // waiting, so the next entry plays Jump instead of Speak.
        AchievementEvents.OnProgressAdd.Call(AchievementConditionTypes.LOOK_FOR_BIRD, 3);
        Enter(true);
        Assert.Equal("Jump", grandma.anim.AnimationName);
    }

    [Fact]
    public void WakingUpInTheZoneReactsAndAReloadedSceneForgetsTheOldZone()
    {
        Zone();
        SleepController sleep = Singleton<SleepController>.Instance;
        sleep.SleepFromButton();
        Enter(true);
        // A sleeping dog's entry shows no bar and sets no animation; waking inside the zone then
        // brings both.
        Assert.Equal(new object[] { false, null }, new object[] { bar.gameObject.activeSelf, grandma.anim.AnimationName });
        sleep.WakeUp();
        Assert.Equal(new object[] { true, "Speak" }, new object[] { bar.gameObject.activeSelf, grandma.anim.AnimationName });

        // After Restart the earlier zone must not react to waking, so no animation is set.
        Restart();
        Singleton<SleepController>.Instance.SleepFromButton();
        Singleton<SleepController>.Instance.WakeUp();
        Assert.Null(grandma.anim.AnimationName);
    }
}
