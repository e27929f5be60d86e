/*
 * Checks in-game video ads and the store banner, using ShopTest's scene, saving and restart
 * helpers. Ads builds what a shown ad touches: sounds, the interface with its hidden alert window,
 * and the ad controller. Tests call InGameAdController.ShowAd with a callback, run frames, then
 * read CanShowAD and GetLeftTime for each source. The banner tests create a BannerButton over
 * fresh UI objects and follow its state across restarts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using AD = InGameAdController.AD_SOURCES;

public class AdTests : ShopTest
{
    void Ads(bool ready = true)
    {
        Create<SoundsController>();
        InterfaceController ui = Create<InterfaceController>();
        ui.UniversalAlertWindow = Create<UniversalAlertWindow>();
        ui.UniversalAlertWindow.notGoldContent = new GameObject("gold");
        ui.UniversalAlertWindow.notInternetContent = new GameObject("internet");
        ui.UniversalAlertWindow.gameObject.SetActive(false);
        Create<InGameAdController>();
        // These two frames are what make an ad ready; the no-ad test skips them.
        if (ready)
            Frames(2);
    }

    [Fact]
    public void AWatchedVideoPaysAndBlocksRollForAnHourAcrossARestart()
    {
        Ads();
        List<bool> results = new List<bool>();
        // results.Add records each value the callback receives; after two frames it has received
        // true once.
        InGameAdController.ShowAd(results.Add, AD.ROLL);
        Frames(2);
        Assert.Equal(new[] { true }, results);
        Assert.False(InGameAdController.CanShowAD(AD.ROLL));
        // The roll cooldown is an hour, 3600 seconds, less the little time that has passed since.
        Assert.InRange(InGameAdController.GetLeftTime(AD.ROLL), 3590, 3600);
        Assert.True(InGameAdController.CanShowAD(AD.ENERGY));

        // The cooldown survives Restart, while ENERGY was never shown and stays open.
        Restart();
        Ads();
        Assert.False(InGameAdController.CanShowAD(AD.ROLL));
        Assert.True(InGameAdController.CanShowAD(AD.ENERGY));
    }

    [Fact]
    public void WithNoAdReadyOnlyTheNoInternetAlertShows()
    {
        Ads(false);
        List<bool> results = new List<bool>();
        // No callback is made and ROLL stays available, since nothing was watched.
        InGameAdController.ShowAd(results.Add, AD.ROLL);
        Frames(3);
        Assert.True(InterfaceController.instance.UniversalAlertWindow.gameObject.activeSelf);
        Assert.True(InterfaceController.instance.UniversalAlertWindow.notInternetContent.activeSelf);
        Assert.Empty(results);
        Assert.True(InGameAdController.CanShowAD(AD.ROLL));
    }

    [Fact]
    public void SourcesWithoutCooldownStayOpenAndAnOwnedGameShowsNoAds()
    {
        StartDB();
        Ads();
        InGameAdController.ShowAd(ok => { }, AD.REVIVE_SPEED_ONE);
        Frames(2);
        Assert.True(InGameAdController.CanShowAD(AD.REVIVE_SPEED_ONE));
        // A parameter record with BoolValue true, added through DBController, turns off even a
        // source that has no cooldown.
        DBParametrData owned = new DBParametrData(5403) { BoolValue = true };
        DBController.Instance.AddObject(owned);
        Assert.False(InGameAdController.CanShowAD(AD.REVIVE_SPEED_ONE));
    }
}

public class BannerTests : ShopTest
{
    /// <summary>
    /// Parts handed to the banner, kept so the tests can check its scale, position and icon.
    /// </summary>
    GameObject container, bone;
    Image icon;

    BannerButton Banner()
    {
        StartDB();
        container = Ui("banner");
        bone = Ui("bone");
        icon = Ui<Image>();
        // Make creates the banner with these named fields set from the pairs that follow; one
        // frame lets its start-up run.
        BannerButton banner = Make<BannerButton>("_bannerContainer", container, "_privacyContainer", Ui("privacy"),
            "_boneContainer", bone, "_closeButton", Ui("close"), "_iconImage", icon);
        Frames(1);
        return banner;
    }

    [Fact]
    public void HiddenAtFirstLaunchShownFromTheSecondAndClosingIsRemembered()
    {
        // On the very first launch the banner stays hidden; each Restart below counts as a further
        // launch.
        Assert.False(Banner().gameObject.activeSelf);

        Restart();
        BannerButton banner = Banner();
        Assert.True(banner.gameObject.activeSelf);
        Assert.Equal(Vector3.one, container.transform.localScale);
        // Five frames give the icon time to arrive; after the close click, twenty frames let the
        // container shrink to zero.
        Frames(5);
        Assert.NotNull(icon.sprite);
        banner.CloseButtonClick();
        Frames(20);
        Assert.Equal(Vector3.zero, container.transform.localScale);

        // Closing is remembered: after another restart the container starts at zero and the bone
        // shows at x = -175.
        Restart();
        Banner();
        Assert.True(bone.activeSelf);
        Assert.Equal(Vector3.zero, container.transform.localScale);
        Assert.Equal(-175, ((RectTransform)bone.transform).anchoredPosition.x);
    }

    [Fact]
    public void ATapOpensTheStorePageOnceTheBannerHasArrived()
    {
        StartDB();
        Restart();
        Application.platform = RuntimePlatform.Android;
        BannerButton banner = Banner();
        // A tap before the banner has arrived opens nothing and throws nothing; only the tap after
        // five frames logs an OpenURL.
        banner.Click();
        Frames(5);
        banner.Click();
        Assert.Empty(Logs.FindAll(l => l.StartsWith("Exception")));
        Assert.Single(Logs.FindAll(l => l.StartsWith("Log: OpenURL store://")));
    }
}
