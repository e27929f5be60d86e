/*
 * Tests the in-game lessons. World writes a game version into a fresh database, resets the engine,
 * stores the level, and opens the game screen. That screen has the windows, the grandfather's
 * screen, one bone lying in the world and an IngameTutorial with an entry for every lesson type.
 * Recorder turns each ChangeStateTutorial event into a lesson old>new string, so tests can read
 * the last transition. The tests follow how the saved version, the level, an open window, a
 * restart, TutorialCompleted and death decide which lesson runs, read through
 * IngameTutorial.GetKey.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiriZa.SDK.ExEvent;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.UI;
using komposter;
using Valdavio;
using Xunit;
using L = IngameTutorial.IngameTutorialTypes;
using S = Valdavio.IngameTutorialState;

public class IngameTutorialTests : GameScreenTest
{
    /// <summary>
    /// The ExEventHandler attribute subscribes the method, and a finished first lesson is recorded
    /// as FIND_FIRST_ITEM NOT_STARTED&gt;FINISHED.
    /// </summary>
    class Recorder : EventBehaviour
    {
        public readonly List<string> seen = new List<string>();

        [ExEventHandler(typeof(IngameTutorialEvents.ChangeStateTutorial))]
        void OnChangeStateTutorial(IngameTutorialEvents.ChangeStateTutorial e) { seen.Add(e.tutorial + " " + e.oldState + ">" + e.newState); }
    }

    IngameTutorial tutorial;
    Recorder recorder;
    IngameTutorialGrandfatherScreen screen;

    /// <summary>
    /// The game screen of a save made with the version, on the level, with every lesson, the
    /// grandfather's screen and one item lying in the world; three frames finish the load.
    /// </summary>
    void World(int version, int level = 0)
    {
        Application.Quit();
        Engine.Reset();
        Create<DBController>();
        Frames(1);
        // The version goes into the first database, and after the reset the screen opened next
        // loads a save carrying that version.
        DBParametrData param = DBController.Instance.GetParamData((int)ParametrID.GAME_VERSION);
        param.IntValue = version;
        DBController.Instance.AddObject(param);
        Application.Quit();
        Engine.Reset();
        // The level is stored before LevelController is created.
        PlayerPrefs.SetInt("LevelController_level", level);
        Create<LevelController>();
        OpenScreen();
        Create<DonatPopup>();
        Create<UniversalAlertWindow>().gameObject.SetActive(false);
        Create<MultipleTrigger>().Animators = new List<KennelSticker>();
        Inactive("UpgradeWindow").AddComponent<UpgradeWindow>();
        recorder = Create<Recorder>();
        screen = Inactive("Grandfather").AddComponent<IngameTutorialGrandfatherScreen>();
        screen.text = screen.gameObject.AddComponent<LocalizedText>();
        screen.character = screen.gameObject.AddComponent<Image>();
        ItemsController items = Create<ItemsController>();
        GameObject bone = Inactive("Bone");
        bone.AddComponent<GuidForObject>().ItemGUIDString = "7d1f2c3a-0b4e-4f5a-8c6d-9e0f1a2b3c4d";
        items.itemsPrefabs = new List<ItemBehaviour> { bone.AddComponent<ItemBehaviour>() };
        // SpawnFreeItem gets the same GUID string as the bone prefab and drops the bone at (3,
        // -2).
        items.SpawnFreeItem("7d1f2c3a-0b4e-4f5a-8c6d-9e0f1a2b3c4d", new Vector2(3, -2), 1);
        tutorial = Create<IngameTutorial>();
        // Lessons whose names start with TNT get Tutorial.Message.12 and all others get
        // Tutorial.Message.14, so the key on screen shows which kind of lesson is running.
        tutorial.tutorials = Enum.GetValues(typeof(L)).Cast<L>().Select(t => new IngameTutorial.IngameTutorailEntry { type = t, text = t.ToString().StartsWith("TNT") ? "Tutorial.Message.12" : "Tutorial.Message.14" }).ToArray();
        tutorial.text = Inactive("Text").AddComponent<TutorialText>();
        tutorial.text.animator = tutorial.text.gameObject.AddComponent<Animator>();
        tutorial.text.text = tutorial.text.gameObject.AddComponent<Text>();
        tutorial.dogArrow = Inactive("DogArrow");
        tutorial.inventoryArrow = Inactive("InventoryArrow");
    }

    [Fact]
    public void AFinishedLessonIsSavedAndAnnounced()
    {
        World(DBController.GAME_VERSION);
        Frames(3);
        // SetKey stores FINISHED as 1 under the lesson's own name in PlayerPrefs and raises the
        // change event.
        IngameTutorial.SetKey(L.FIND_FIRST_ITEM, S.FINISHED);
        Assert.Equal(1, PlayerPrefs.GetInt("FIND_FIRST_ITEM"));
        Assert.Equal("FIND_FIRST_ITEM NOT_STARTED>FINISHED", recorder.seen.Last());
    }

    [Fact]
    public void OnAnotherMainLevelOnlyTheTntLessonCanRun()
    {
        // Version 2000 on level 1 finishes every lesson except TNT_EXPLODE, which starts and shows
        // the dog arrow.
        World(2000, 1);
        Frames(3);
        foreach (L lesson in Enum.GetValues(typeof(L)))
            if (lesson != L.TNT_EXPLODE)
                Assert.Equal(S.FINISHED, IngameTutorial.GetKey(lesson));
        Assert.Equal(S.STARTED, IngameTutorial.GetKey(L.TNT_EXPLODE));
        Assert.True(tutorial.IsTntTuroailActive());
        Assert.True(tutorial.dogArrow.activeSelf);
    }

    [Fact]
    public void FromVersion2256NoLessonStarts()
    {
        // From version 2256 no lesson moves to STARTED, while a 2255 save in the tests below still
        // starts one.
        World(2256);
        Frames(3);
        Assert.False(tutorial.IsTutorialActive());
        Assert.False(screen.gameObject.activeSelf);
        Assert.DoesNotContain(recorder.seen, s => s.EndsWith(">STARTED"));
    }

    [Fact]
    public void ALessonWaitsForAnOpenWindowAndShowsWhenItCloses()
    {
        World(2255);
        // With the upgrade window open, nothing starts during the load; Hide alone, with no
        // further frame, brings up the grandfather screen with message 14 and starts
        // FIND_FIRST_ITEM.
        UpgradeWindow.Instance.Show();
        Frames(3);
        Assert.False(tutorial.IsTutorialActive());
        Assert.False(screen.gameObject.activeSelf);

        UpgradeWindow.Instance.Hide();
        Assert.True(screen.gameObject.activeSelf);
        Assert.Equal("Tutorial.Message.14", screen.text.localizedKey);
        Assert.True(tutorial.text.gameObject.activeSelf);
        Assert.Equal("FIND_FIRST_ITEM NOT_STARTED>STARTED", recorder.seen.Last());
        Assert.Equal(S.STARTED, IngameTutorial.GetKey(L.FIND_FIRST_ITEM));
    }

    [Fact]
    public void OnlyFinishedLessonsOutliveARestartAndTutorialCompletedFinishesAll()
    {
        World(2255);
        Frames(3);
        IngameTutorial.SetKey(L.FOOD, S.FINISHED);
        World(2255);
        Frames(3);
        // Only the finished FOOD lesson survives the rebuild, and FIND_FIRST_ITEM is started
        // afresh by the new load.
        Assert.Equal(S.FINISHED, IngameTutorial.GetKey(L.FOOD));
        Assert.Equal(S.STARTED, IngameTutorial.GetKey(L.FIND_FIRST_ITEM));

        // With TutorialCompleted set to 1, the load marks every lesson finished and keeps the
        // tutorial inactive.
        PlayerPrefs.SetInt("TutorialCompleted", 1);
        World(2255);
        Frames(3);
        Assert.False(tutorial.IsTutorialActive());
        Assert.Equal(S.FINISHED, IngameTutorial.GetKey(L.FIND_FIRST_ITEM));
    }

    [Fact]
    public void DeathResetsTheRunningLessonAndAGoneTutorialHearsNoMoreSleep()
    {
        World(2255);
        Frames(3);
        // Death stops the running lesson and returns it to NOT_STARTED.
        DeathContoller.Instance.Die();
        Assert.False(tutorial.IsTutorialActive());
        Assert.Equal(S.NOT_STARTED, IngameTutorial.GetKey(L.FIND_FIRST_ITEM));

        // Once the tutorial object is destroyed, a sleep and wake must still leave the dog awake.
        UnityEngine.Object.Destroy(tutorial.gameObject);
        SleepController.Instance.SleepFromButton();
        SleepController.Instance.WakeUp();
        Assert.False(SleepController.Instance.IsSleeping);
    }
}
