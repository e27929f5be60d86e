/*
 * Checks how tutorial-bound objects react at startup on level 0. Plain dependent objects are
 * hidden, destroyed or kept according to their flags, and scene-stage objects stay off until their
 * stage starts.
 */
using UnityEngine;
using Valdavio;
using Xunit;

public class TutorialDependTests : GameTest
{
    /// <summary>
    /// Restores the static sleep flag after the base teardown so that later tests start with sleep
    /// allowed.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        TutorialSceneController.CAN_SLEEP = true;
    }

    /// <summary>
    /// The three flags in order mean: hide when not in the tutorial, hide when in it, and destroy
    /// instead of hiding.
    /// </summary>
    static TutorialDependObject Depend(bool ifNotTutorial, bool ifTutorial, bool destroy)
    {
        TutorialDependObject depend = Create<TutorialDependObject>();
        depend.disableIfNotTutorial = ifNotTutorial;
        depend.disableIfTutorial = ifTutorial;
        depend.destroyInsteadOfDisable = destroy;
        return depend;
    }

    [Fact]
    public void ATutorialOnlyObjectGoesOutsideTheTutorialAndItsComponentWithIt()
    {
        LevelController.currentLevel = 0;
        Create<DBController>();
        Create<LevelController>();
        GameObject hidden = Depend(true, false, false).gameObject;
        GameObject destroyed = Depend(true, false, true).gameObject;
        GameObject kept = Depend(false, true, false).gameObject;
        Frames(2);
        Assert.False(hidden.activeSelf);
        // Unity's overloaded == reports a removed component as null, so the component is gone even
        // though the object stays.
        Assert.True(hidden.GetComponent<TutorialDependObject>() == null);
        // The destroy flag removes the whole object rather than hiding it.
        Assert.True(destroyed == null);
        Assert.True(kept.activeSelf);
        Assert.True(kept.GetComponent<TutorialDependObject>() == null);

        // An object created after startup is still hidden on its own.
        GameObject late = Depend(true, false, false).gameObject;
        Frames(2);
        Assert.False(late.activeSelf);
    }

    [Fact]
    public void AnObjectTiedToAStageShowsWhenThatStageStarts()
    {
        LevelController.currentLevel = 0;
        Create<DBController>();
        Create<LevelController>();
        Create<SleepController>();
        Create<DeathContoller>();
        UpgradeBehaviour upgrader = Create<UpgradeBehaviour>();
        upgrader.Slider = upgrader.gameObject.AddComponent<UnityEngine.UI.Slider>();
        upgrader.ValuePerUpgrade = new[] { 100 };
        Create<FoodController>().Upgrader = upgrader;
        Create<InterfaceController>().screenArrow = Create<IngameTutorialScreenArrow>();
        // A single DIALOG_MAN stage, which starts within three frames once the location loads.
        Create<TutorialSceneController>().stages = new[] { new TutorialSceneStage { type = TutorialSceneTypes.DIALOG_MAN } };
        GameObject go = new GameObject("Man's flag");
        go.SetActive(false);
        TutorialSceneDependObject depend = go.AddComponent<TutorialSceneDependObject>();
        depend.type = TutorialSceneTypes.DIALOG_MAN;
        depend.EnableOnStart = true;
        go.SetActive(true);
        // Activating the object turns it off straight away, and it stays off until its stage
        // begins.
        Assert.False(go.activeSelf);
        Frames(3);
        Assert.True(go.activeSelf);
    }
}
