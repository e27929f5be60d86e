/*
 * Tests the kennel's five stickers. Kennel opens the game screen, gives the dog a collider,
 * creates the MultipleTrigger with five stickers that each own a 0.3 second Show clip, lets one
 * frame run and raises OnFinishLoad. Enter hands the dog's collider to the trigger, and Shown
 * reads each sticker's active state in order. The tests check the delay before the stickers show,
 * the low-food tutorial, each button's action, and sleep, an open window and leaving.
 */
using System.Collections.Generic;
using System.Linq;
using komposter;
using UnityEngine;
using Valdavio;
using Xunit;

public class KennelStickerTests : GameScreenTest
{
    MultipleTrigger kennel;
    List<KennelSticker> stickers;

    /// <summary>The game screen with the kennel and its five stickers, hidden once the location has loaded.</summary>
    void Kennel()
    {
        OpenScreen();
        dog.gameObject.AddComponent<BoxCollider2D>();
        kennel = Create<MultipleTrigger>();
        stickers = kennel.Animators = Enumerable.Range(0, 5).Select(i =>
        {
            KennelSticker sticker = new GameObject("Sticker" + i).AddComponent<KennelSticker>();
            sticker.animation = sticker.gameObject.AddComponent<Animation>();
            sticker.animation.clip = new AnimationClip { name = "Show", length = 0.3f };
            return sticker;
        }).ToList();
        Frames(1);
        ApplicationEvents.OnFinishLoad.Call();
    }

    List<bool> Shown
    {
        get { return stickers.Select(s => s.gameObject.activeSelf).ToList(); }
    }

    void Enter()
    {
        kennel.OnTriggerEnter2D(dog.GetComponent<Collider2D>());
    }

    [Fact]
    public void EnteringTheKennelShowsTheStickersAMomentLater()
    {
        Kennel();
        Assert.DoesNotContain(true, Shown);
        Enter();
        Frames(1, 0.1f);
        // After the first Frames(1, 0.1f) no sticker shows; after the second, all five do and
        // isShowed is set.
        Assert.DoesNotContain(true, Shown);
        Frames(1, 0.1f);
        Assert.DoesNotContain(false, Shown);
        Assert.True(kennel.isShowed);
    }

    [Fact]
    public void DuringLowFoodOnlyTheEatStickerShows()
    {
        Kennel();
        InterfaceController.instance.screenArrow = Create<IngameTutorialScreenArrow>();
        InterfaceController.instance.bowCloud = Inactive("BowCloud");
        Create<TutorialSceneController>().stages = new[] { new TutorialSceneStage { type = TutorialSceneTypes.LOW_FOOD } };
        // With a single LOW_FOOD stage started before entry, only the fifth sticker shows.
        TutorialSceneController.StartTutorial(TutorialSceneTypes.LOW_FOOD);
        Enter();
        Frames(2, 0.1f);
        Assert.Equal(new[] { false, false, false, false, true }, Shown);
    }

    [Fact]
    public void EachStickerDoesItsAction()
    {
        Kennel();
        Inactive("UpgradeWindow").AddComponent<UpgradeWindow>();
        Inactive("WearShop").AddComponent<WearShopController>();

        HealthController.Instance.Value = 1;
        // The health sticker fills health from 1 to the upgrader's maximum.
        kennel.OnClickHealthSticker();
        Assert.Equal(HealthController.Instance.Upgrader.GetMaxValue(), HealthController.Instance.Value);

        kennel.OnClickUpgrade();
        Assert.True(UpgradeWindow.Instance.gameObject.activeSelf);
        UpgradeWindow.Instance.Hide();
        kennel.OnClickWear();
        Assert.True(WearShopController.Instance.gameObject.activeSelf);
        WearShopController.Instance.Hide();

        FoodController.Instance.Value = 1;
        // The eat sticker raises food from 1 to more than 1.5 by the next Frames(1, 1f).
        kennel.OnClickEat();
        Frames(1, 1f);
        Assert.True(FoodController.Instance.Value > 1.5f);

        kennel.OnClickSleep();
        Assert.True(SleepController.Instance.IsSleeping);
    }

    [Fact]
    public void AsleepOrBehindAWindowTheStickersWaitAndLeavingHidesThem()
    {
        Kennel();
        Create<EnergyController>();
        SleepController.Instance.SleepFromButton();
        // While the dog sleeps, entering shows nothing.
        Enter();
        Frames(2, 0.1f);
        Assert.DoesNotContain(true, Shown);
        SleepController.Instance.WakeUp();

        UpgradeWindow window = Inactive("UpgradeWindow").AddComponent<UpgradeWindow>();
        window.Show();
        // Show waits while the upgrade window is open, and hiding the window lets all five appear.
        kennel.Show();
        Assert.DoesNotContain(true, Shown);
        window.Hide();
        Assert.DoesNotContain(false, Shown);

        // Leaving hides every sticker within four frames and clears triggered.
        kennel.OnTriggerExit2D(dog.GetComponent<Collider2D>());
        Frames(4, 0.1f);
        Assert.DoesNotContain(true, Shown);
        Assert.False(kennel.triggered);
    }
}
