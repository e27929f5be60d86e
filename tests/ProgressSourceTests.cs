/*
 * Checks that gameplay sends the expected achievement progress: the energy value on coming home,
 * run and fall amounts from dog movement, and watching a bird. Every check reads the recorder's
 * "type value" strings from QuestTest, filtered by prefix through Seen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ProgressSourceTests : QuestTest
{
    /// <summary>
    /// A prefix match, so "COME" also catches COME_TO_HOME_WITH_LOW_ENERGY.
    /// </summary>
    string[] Seen(string type) => recorder.seen.Where(s => s.StartsWith(type)).ToArray();

    [Fact]
    public void ComingHomeSendsTheEnergyPercent()
    {
        Start();
        ComeHomeLowEnergyTrigger home = Create<ComeHomeLowEnergyTrigger>();
        Singleton<EnergyController>.Instance.Value = 20;
        // The first collider is not the dog's and is expected to send nothing. Only the dog's
        // collider yields the single "20" entry.
        home.OnTriggerEnter2D(new GameObject().AddComponent<BoxCollider2D>());
        home.OnTriggerEnter2D(dog.GetComponent<BoxCollider2D>());
        Assert.Equal(new[] { "COME_TO_HOME_WITH_LOW_ENERGY 20" }, Seen("COME"));
    }

    [Fact]
    public void RunIsSentInWholeUnitsWithTheRestCarriedAndFallByThresholdsPerFall()
    {
        Start();
        // Each step sets the speed to the step's magnitude and moves right for a positive step,
        // down for a negative one, or stops the dog at zero. Each step lasts one frame.
        foreach (float step in new[] { 13f, 8f, -15f, -15f, 0f, -15f })
        {
            dog.runSpeed = Mathf.Abs(step);
            if (step == 0)
                dog.JustStopDog();
            else
                dog.Move(step > 0 ? Direction.Right : Direction.Down);
            Frames(1);
        }
        // Runs of 13 and 8 are expected to give two events of 1 each. Falls are expected to give 1
        // and then 2 during the first fall and 1 in the second, after the stop has ended the first
        // fall.
        Assert.Equal(new[] { "DOG_RUN 1", "DOG_RUN 1" }, Seen("DOG_RUN"));
        Assert.Equal(new[] { "DOG_FALL 1", "DOG_FALL 2", "DOG_FALL 1" }, Seen("DOG_FALL"));
    }

    [Fact]
    public void ABirdWatchedPastTenSecondsCountsOnceAndOnlyAboveGround()
    {
        Start();
        GameBird bird = Create<GameBird>();
        bird.isBird = true;
        bird.transform.position = new Vector3(60, 5, 0);
        // The dog starts at y = -3. The 120 frames it spends there watching the bird are expected
        // to count for nothing.
        dog.transform.position = new Vector3(0, -3, 0);
        bird.OnBecameVisible();
        Frames(120);
        dog.transform.position = new Vector3(0, 1, 0);
        Frames(90);
        // Leaving and re-entering view starts the watch over, so the 90 frames before this are
        // lost. Another 90 frames are not enough, but 150 more give exactly one event.
        bird.OnBecameInvisible();
        bird.OnBecameVisible();
        Frames(90);
        Assert.Empty(Seen("LOOK_FOR_BIRD"));
        Frames(150);
        Assert.Equal(new[] { "LOOK_FOR_BIRD 1" }, Seen("LOOK_FOR_BIRD"));
    }
}
