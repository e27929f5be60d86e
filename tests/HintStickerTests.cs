/*
 * Tests the hint stickers' arrows. StickersManager gets one upgrade sticker through its private
 * fields; it adds an arrow child to an untapped sticker when that sticker is re-enabled. A tap is
 * stored in PlayerPrefs and keeps the arrow away, even across an engine reset. The file also
 * checks the daily bonus toggle and how an open sticker hands over to its replacement after its
 * close animation.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HintStickerTests : GameScreenTest
{
    GameObject sticker;

    /// <summary>The stickers' manager with one sticker, on screen when the manager starts, as the scene holds it.</summary>
    void Stickers()
    {
        StickersManager manager = Create<StickersManager>();
        sticker = new GameObject("UpgradeSticker", typeof(Button));
        // The sticker needs a Button so that Tap can invoke its onClick.
        Set(manager, "_stickers", new List<StickerWidget> { new StickerWidget { StickerTypeValue = StickerType.UPGRADE, GO = sticker } });
        Set(manager, "_arrowPrefab", new GameObject("Arrow", typeof(RectTransform)));
        Frames(1);
    }

    void Reenable()
    {
        // Turning the sticker off and on again reruns whatever reacts to it being enabled.
        sticker.SetActive(false);
        sticker.SetActive(true);
    }

    void Tap()
    {
        sticker.GetComponent<Button>().onClick.Invoke();
    }

    [Fact]
    public void AnUntappedStickerShowsItsArrowUntilTapped()
    {
        Stickers();
        Reenable();
        RectTransform arrow = (RectTransform)sticker.transform.GetChild(0);
        // The arrow sits 50 units to the right of the sticker, at scale 150.
        Assert.Equal(new Vector2(50f, 0f), arrow.anchoredPosition);
        Assert.Equal(new Vector3(150f, 150f, 150f), arrow.localScale);

        Tap();
        // The tap is saved as 1 under StickersShow_UPGRADE, and the arrow child is removed.
        Assert.Equal(1, PlayerPrefs.GetInt("StickersShow_UPGRADE"));
        Assert.Equal(0, sticker.transform.childCount);
        Reenable();
        Assert.Equal(0, sticker.transform.childCount);

        Application.Quit();
        // The saved tap must survive Engine.Reset, so a fresh manager adds no arrow.
        Engine.Reset();
        Stickers();
        Reenable();
        Assert.Equal(0, sticker.transform.childCount);
    }

    [Fact]
    public void ATapBeforeTheArrowExistsKeepsItAway()
    {
        Stickers();
        // The tap comes before any arrow exists and is still remembered.
        Tap();
        Reenable();
        Assert.Equal(0, sticker.transform.childCount);
    }

    [Fact]
    public void TheDailyBonusToggleShowsAndHidesItsArrow()
    {
        DailyBonusSticker daily = Create<DailyBonusSticker>();
        daily.stickerTutorial = Inactive("Arrow").AddComponent<StickerTutorial>();
        // Each Click flips the arrow object between shown and hidden.
        daily.Click();
        Assert.True(daily.stickerTutorial.gameObject.activeSelf);
        daily.Click();
        Assert.False(daily.stickerTutorial.gameObject.activeSelf);
    }

    [Fact]
    public void AnOpenStickerHandsOverAfterItsCloseAnimation()
    {
        Create<SoundsController>();
        GameObject go = new GameObject("Uncomplete");
        UncompleteSticker uncomplete = go.AddComponent<UncompleteSticker>();
        uncomplete.animation = go.AddComponent<SkeletonAnimation>();
        uncomplete.slotToDisable = new string[0];
        uncomplete.changeSticker = Inactive("ChangeSticker");
        Frames(1);
        uncomplete.Click();
        Frames(11);
        // StartChange comes 11 frames after Click; the sticker is still active 5 frames later and
        // hidden 6 frames after that, with changeSticker shown in its place.
        uncomplete.StartChange();
        Frames(5);
        Assert.True(go.activeSelf);
        Frames(6);
        Assert.False(go.activeSelf);
        Assert.True(uncomplete.changeSticker.activeSelf);
    }
}
