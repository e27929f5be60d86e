/*
 * Tests for start-up and a set of small helpers. The nested Recorder subscribes to application
 * events through ExEventHandler attributes and writes one label per event, adding the value of
 * LoadingScreen.IS_LOADING_NOW for two of them, so a test can check both the order of events and
 * whether loading was under way. Other tests cover how events skip destroyed handlers, how a
 * finish failure reaches AssetLoadingManager, the memory warning, scene persistence, sprite flag
 * names, XML saving, vector ordering, log forwarding and the forced time scale.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using MiriZa.SDK.ExEvent;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    /// <summary>
    /// Each handler appends to seen in call order; a test reads the list once the frames have
    /// passed.
    /// </summary>
    class Recorder : EventBehaviour
    {
        public readonly List<string> seen = new List<string>();

        [ExEventHandler(typeof(ApplicationEvents.OnFinishInitDB))]
        void OnFinishInitDB(ApplicationEvents.OnFinishInitDB e) { seen.Add("DB"); }

        [ExEventHandler(typeof(ApplicationEvents.OnStartMainMenu))]
        void OnStartMainMenu(ApplicationEvents.OnStartMainMenu e) { seen.Add("MainMenu"); }

        [ExEventHandler(typeof(ApplicationEvents.InitByLocation))]
        void OnInitByLocation(ApplicationEvents.InitByLocation e) { seen.Add("InitByLocation:" + LoadingScreen.IS_LOADING_NOW); }

        [ExEventHandler(typeof(ApplicationEvents.OnFinishInitMap))]
        void OnFinishInitMap(ApplicationEvents.OnFinishInitMap e) { seen.Add("Map"); }

        [ExEventHandler(typeof(ApplicationEvents.OnLoad))]
        void OnLoad(ApplicationEvents.OnLoad e) { seen.Add("OnLoad"); }

        [ExEventHandler(typeof(ApplicationEvents.OnFinishLoad))]
        void OnFinishLoad(ApplicationEvents.OnFinishLoad e) { seen.Add("OnFinishLoad:" + LoadingScreen.IS_LOADING_NOW); }
    }

    [Fact]
    public void StartRaisesTheApplicationEventsInOrder()
    {
        Recorder recorder = Create<Recorder>();
        Create<DBController>();
        Create<LevelController>();
        // Three frames let DBController and LevelController run their start-up chain; the database
        // event comes first, the loading flag is true at InitByLocation and false once
        // OnFinishLoad fires.
        Frames(3);
        Assert.Equal(new[] { "DB", "MainMenu", "InitByLocation:True", "Map", "OnLoad", "OnFinishLoad:False" }, recorder.seen);
    }

    [Fact]
    public void EventsReachLiveHandlersOnly()
    {
        Recorder live = Create<Recorder>();
        Recorder dead = Create<Recorder>();
        // The destroyed recorder must get nothing, while the live one gets the event exactly once.
        Object.Destroy(dead.gameObject);
        ApplicationEvents.OnLoad.Call();
        Assert.Equal(new[] { "OnLoad" }, live.seen);
        Assert.Empty(dead.seen);
    }

    [Fact]
    public void FinishFailGoesStraightToTheAssetLoader()
    {
        ApplicationEvents.FinishFailReasons? got = null;
        // Calling with no OnFinish set must not throw; the handler set afterwards maps success to
        // null and failure to its reason, so got holds AssetLoadFail only if the second call
        // reached it.
        AssetLoadingManager.OnFinish = null;
        ApplicationEvents.OnFinishFail.Call(ApplicationEvents.FinishFailReasons.AssetLoadFail);
        AssetLoadingManager.OnFinish = (ok, reason) => got = ok ? (ApplicationEvents.FinishFailReasons?)null : reason;
        ApplicationEvents.OnFinishFail.Call(ApplicationEvents.FinishFailReasons.AssetLoadFail);
        AssetLoadingManager.OnFinish = null;
        Assert.Equal(ApplicationEvents.FinishFailReasons.AssetLoadFail, got);
    }

    [Fact]
    public void MemoryWarningCleansAssets()
    {
        // The warning is sent as a Unity message with the text "low", which appears in the logged
        // error.
        Create<MemoryController>().gameObject.SendMessage("ReceivedMemoryWarning", "low");
        Assert.Contains("Error: ReceivedMemoryWarning low.Clean assets!", Logs);
    }

    [Fact]
    public void DontDestroyOnLoadKeepsTheObjectAcrossScenes()
    {
        GameObject kept = Create<DontDestroyOnLoad>().gameObject;
        GameObject other = new GameObject("other");
        // After "Main" loads, the marked object survives while the plain one is destroyed, which
        // Unity's null comparison reports.
        SceneManager.LoadScene("Main");
        Assert.True(kept != null);
        Assert.True(other == null);
    }

    [Fact]
    public void SpriteFlagsMakeTileNamesAndBack()
    {
        // Left, Top, Angle1 and Rev2 give "d_lt_1_2", no flags give "d_1", and the string parses
        // back to the same flags.
        SpriteFlags flags = SpriteFlags.Left | SpriteFlags.Top | SpriteFlags.Angle1 | SpriteFlags.Rev2;
        Assert.Equal("d_lt_1_2", SFHelper.SpriteFlagToString(flags));
        Assert.Equal("d_1", SFHelper.SpriteFlagToString(0));
        Assert.Equal(flags, SFHelper.StringToSpriteFlags("d_lt_1_2"));
        Assert.True(SFHelper.TopRightCorner(flags) && !SFHelper.BottomBorder(flags));
    }

    [Fact]
    public void XmlFileHelperSavesOverAnOldFileAndLoadsAMissingOneEmpty()
    {
        System.IO.Directory.CreateDirectory(DataPath);
        string file = System.IO.Path.Combine(DataPath, "save.xml");
        // A missing file loads as a document with no root instead of throwing.
        Assert.Null(XmlFileHelper.LoadFromFileIfExists(file).Root);
        XmlFileHelper.SaveToFile(file, new XDocument(new XElement("a")));
        // Saving twice to the same path leaves one file in the folder, holding the second
        // document.
        XmlFileHelper.SaveToFile(file, new XDocument(new XElement("b")));
        Assert.Equal("b", XmlFileHelper.LoadFromFileIfExists(file).Root.Name.LocalName);
        Assert.Single(System.IO.Directory.GetFiles(DataPath));
    }

    [Fact]
    public void Vector2ComparerOrdersByXThenY()
    {
        List<Vector2> points = new List<Vector2> { new Vector2(2, 0), new Vector2(1, 5), new Vector2(1, -1) };
        // Ties on x are broken by y: (1,-1) sorts before (1,5), and both before (2,0).
        points.Sort(new Vector2Comparer());
        Assert.Equal(new[] { new Vector2(1, -1), new Vector2(1, 5), new Vector2(2, 0) }, points);
    }

    [Fact]
    public void LogOutputHandlerPassesTheMessageOn()
    {
        Create<LogOutputHandler>();
        // The message comes out in the log prefixed with "Log: ".
        LogOutputHandler.HandleLog("x");
        Assert.Contains("Log: x", Logs);
    }

    [Fact]
    public void TimeLordForcesTheTimeScaleEachFrameWhileSet()
    {
        TimeLord lord = Create<TimeLord>();
        lord.timeScale = 3f;
        // With changeTimescale still false, a manual reset to 1 is left alone.
        Frames(1);
        Time.timeScale = 1f;
        Frames(1);
        Assert.Equal(1f, Time.timeScale);
        lord.changeTimescale = true;
        // Once the flag is set, each frame puts the scale back to 3 after it is reset to 1.
        Frames(1);
        Time.timeScale = 1f;
        Frames(1);
        Assert.Equal(3f, Time.timeScale);
    }
}
