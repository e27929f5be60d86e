using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One achievement's row in the achievement window: the task text of its current stage, the
/// progress, and the award button once the stage is completed.
/// </summary>
public class AchievementWindowPanel : MonoBehaviour
{
    public Text taskText;
    public Text progressText;
    public Slider progressBar;
    public GameObject awardButton;
    public Animation animation;

    private AchievementStage stage;

    public void Init(AchievementStage stage, bool animate, bool updateView)
    {
        this.stage = stage;
        Init(animate, updateView);
    }

    /// <summary>
    /// Shows the stage when updateView is set (a new stage waits for this until the award window
    /// closes); animate plays the row's clip.
    /// </summary>
    public void Init(bool animate, bool updateView)
    {
        if (!updateView)
        {
            return;
        }
        taskText.text = stage.GetTaskText();
        bool completed = stage.status != AchievementStageStatus.IN_PROGRESS;
        float progress = completed ? stage.maxProgress : Mathf.Min(stage.progress, stage.maxProgress);
        progressText.gameObject.SetActive(!stage.achievementData.ShowAsBool);
        progressText.text = (int)progress + "/" + (int)stage.maxProgress;
        progressBar.value = stage.maxProgress > 0 ? progress / stage.maxProgress : 1;
        awardButton.SetActive(stage.status == AchievementStageStatus.COMPLETED);
        if (animate)
        {
            animation.Play();
        }
    }

    /// <summary>
    /// The award button: asks for the stage's award.
    /// </summary>
    public void OnClickGetAward()
    {
        AchievementEvents.OnClickGetAwardForAchievementStage.Call(stage);
    }
}
