/*
 * Builds a game screen with the interface hub, the back key handler and the pause panel, then
 * opens windows and presses Escape to check the back stack. Only one window is open at a time, the
 * back key closes the top window or else opens the pause, and pausing the app closes windows.
 * Tests set static flags for login, purchase and loading, and Dispose resets them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Windows, the back key and the pause.</summary>
public class WindowTests : GameTest
{
    InterfaceController ui;
    PausePanel pause;

    /// <summary>The game screen: the interface hub, sounds, the back key, the pause and the item panel.</summary>
    void Screen(string scene = "Main")
    {
        SceneManager.LoadScene(scene);
        // The loading flag is cleared so that the back key is not ignored.
        LoadingScreen.IS_LOADING_NOW = false;
        PausePanel.SpeedRaiseUp = true;
        ui = Create<InterfaceController>();
        // The down panel hides while a window is open and shows again when all windows close.
        ui.downPanel = new GameObject("DownPanel");
        Create<SoundsController>();
        Create<AutoEatController>();
        Create<SleepController>();
        Create<VegetableAutoSleepController>().enabled = false;
        Create<MultipleTrigger>();
        Create<BackButtonBehaviour>();
        Hidden<ItemPanelController>();
        // The pause panel with its animation, the pause object that starts hidden, and the button
        // that opens it, all wired to each other.
        pause = new GameObject("PausePanel", typeof(Animation), typeof(PausePanel)).GetComponent<PausePanel>();
        pause.anim = pause.GetComponent<Animation>();
        pause.pauseGO = new GameObject("Pause");
        pause.pauseGO.SetActive(false);
        pause.pauseButton = new GameObject("PauseButton", typeof(Animation), typeof(PauseButtonController)).GetComponent<PauseButtonController>();
        pause.pauseButton.animation = pause.pauseButton.GetComponent<Animation>();
        pause.pauseButton.panel = pause;
    }

    /// <summary>
    /// Adds T to an inactive object named after its type, so a window starts closed. The tests rely
    /// on WindowOpener finding a window by this name.
    /// </summary>
    static T Hidden<T>() where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// One Escape press, followed by a frame for the handler to react.
    /// </summary>
    static void Back()
    {
        Engine.Press(KeyCode.Escape);
        Frames(1);
    }

    public override void Dispose()
    {
        // Resets the static flags the tests set, before the base teardown.
        SocialWindowsController.IS_FB_OPENED = false;
        BillingController.PurchaseNow = false;
        LoadingScreen.IS_LOADING_NOW = false;
        base.Dispose();
    }

    [Fact]
    public void ShowOpensAWindowThatTheBackKeyCloses()
    {
        Screen();
        LevelChangeWindow window = Hidden<LevelChangeWindow>();
        window.Show();
        Assert.True(window.gameObject.activeSelf);
        // The shown window is the one the hub reports open, and the down panel hides.
        Assert.Same(window.gameObject, ui.GetAnyWindowOpen());
        Assert.False(ui.downPanel.activeSelf);

        Back();
        Assert.False(window.gameObject.activeSelf);
        Assert.False(ui.IsAnyWindowsOpened());
        Assert.True(ui.downPanel.activeSelf);
        // Closing the last window with Back does not also open the pause on the same press.
        Assert.False(pause.pauseGO.activeSelf);
    }

    [Fact]
    public void AWindowOpenerOpensTheWindowOfItsNameAndAnUnknownNameNothing()
    {
        Screen();
        UpgradeWindow window = Hidden<UpgradeWindow>();
        WindowOpener opener = Create<WindowOpener>();
        opener.window = "NoSuchWindow";
        opener.Open();
        // An unknown name opens nothing.
        Assert.False(ui.IsAnyWindowsOpened());
        opener.window = "UpgradeWindow";
        opener.Open();
        Assert.True(window.gameObject.activeSelf);
        Assert.Same(window.gameObject, ui.GetAnyWindowOpen());
    }

    [Fact]
    public void ASecondWindowWaitsUntilTheFirstIsClosed()
    {
        Screen();
        LevelChangeWindow first = Hidden<LevelChangeWindow>();
        UpgradeWindow second = Hidden<UpgradeWindow>();
        first.Show();
        second.Show();
        // A second Show while the first window is open is ignored. After Back, the second window
        // opens.
        Assert.False(second.gameObject.activeSelf);

        Back();
        second.Show();
        Assert.True(second.gameObject.activeSelf);
        Assert.Same(second.gameObject, ui.GetAnyWindowOpen());
    }

    [Fact]
    public void PausingTheAppForceClosesTheWindowUnlessALoginOrPurchaseCausedIt()
    {
        Screen();
        LevelChangeWindow window = Hidden<LevelChangeWindow>();
        window.Show();
        // While a login or a purchase is in progress, pausing the app leaves the window open.
        SocialWindowsController.IS_FB_OPENED = true;
        window.gameObject.SendMessage("OnApplicationPause", true);
        SocialWindowsController.IS_FB_OPENED = false;
        BillingController.PurchaseNow = true;
        window.gameObject.SendMessage("OnApplicationPause", true);
        BillingController.PurchaseNow = false;
        window.gameObject.SendMessage("OnApplicationPause", false);
        Assert.True(window.gameObject.activeSelf);

        window.gameObject.SendMessage("OnApplicationPause", true);
        // Otherwise, pausing closes the window and clears the hub, and the next Back opens the
        // pause.
        Assert.False(window.gameObject.activeSelf);
        Assert.False(ui.IsAnyWindowsOpened());
        Assert.True(ui.downPanel.activeSelf);
        // Off the back stack: the next back key opens the pause.
        Back();
        Assert.True(pause.pauseGO.activeSelf);
    }

    [Fact]
    public void BackKeyOpensThePauseInTheGameButNotWhileLoading()
    {
        Screen();
        // While loading, Escape does nothing. Afterwards it opens the pause and stops time.
        LoadingScreen.IS_LOADING_NOW = true;
        Back();
        Assert.False(pause.pauseGO.activeSelf);

        LoadingScreen.IS_LOADING_NOW = false;
        Back();
        Assert.True(pause.pauseGO.activeSelf);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void BackKeyInTheStartSceneQuitsOrHidesTheLocationChoice()
    {
        SceneManager.LoadScene("_Begin");
        Create<BackButtonBehaviour>();
        LocationChoiseWindow choice = Hidden<LocationChoiseWindow>();
        Back();
        // With no window open in the start scene, Escape asks the app to quit. With the location
        // choice shown, Escape closes that window instead.
        Assert.True(Engine.QuitRequested);

        choice.Show();
        Back();
        Assert.False(choice.gameObject.activeSelf);
    }

    [Fact]
    public void PauseButtonShowsThePauseAndWakesTheDog()
    {
        Screen();
        GameObject dog = new GameObject("Dog");
        dog.AddComponent<DogBehaviour>().dogAnimator.skeleton = dog.AddComponent<Spine.Unity.SkeletonAnimation>();
        // The dog is put to sleep first so that the click can be seen to wake it.
        SleepController.Instance.SleepFromButton();
        Assert.True(SleepController.Instance.IsSleeping);

        pause.pauseButton.OnClick();
        Assert.True(pause.pauseGO.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(SleepController.Instance.IsSleeping);
    }

    [Fact]
    public void PauseButtonIgnoresClicksWhileThePanelAnimates()
    {
        Screen();
        // The In and Out clips each last half a second, and the second click lands during In and
        // is ignored.
        pause.anim["In"].clip.length = 0.5f;
        pause.anim["Out"].clip.length = 0.5f;
        pause.pauseButton.OnClick();
        pause.pauseButton.OnClick();
        Assert.True(pause.pauseGO.activeSelf);

        // The clip runs on real time while game time stands still.
        Frames(6);
        pause.pauseButton.OnClick();
        // The third click, after the In clip, closes the pause: the time scale returns to 1, and
        // the pause object hides once Out finishes.
        Assert.Equal(1f, Time.timeScale);
        Frames(6);
        Assert.False(pause.pauseGO.activeSelf);
    }
}
