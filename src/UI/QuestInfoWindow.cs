using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// The window of grandma's location task: the task of its achievement stage and the stage's
    /// award items with their counts. Accept starts a task not yet started and closes the window.
    /// </summary>
    public class QuestInfoWindow : PlainWindow<QuestInfoWindow>
    {
        public Text taskText;
        public Image[] awardIcons = new Image[0];
        public Text[] awardCounts = new Text[0];
        public GameObject breakButton;

        /// <summary>
        /// Set at construction: the window waits inactive in the scene until it is first shown.
        /// </summary>
        public QuestInfoWindow()
        {
            Instance = this;
        }

        public void Show(bool needBreakButton)
        {
            breakButton.SetActive(needBreakButton);
            Show();
        }

        public void InitAsItems(TaskQuestData data)
        {
            taskText.text = data.AchievementStageLink.GetTaskText();
            AchivementAwardEntry[] award = data.AchievementStageLink.award;
            for (int i = 0; i < awardIcons.Length; i++)
            {
                bool used = i < award.Length;
                awardIcons[i].gameObject.SetActive(used);
                awardCounts[i].gameObject.SetActive(used);
                if (used)
                {
                    awardIcons[i].sprite = award[i].item.GetIcon();
                    awardCounts[i].text = award[i].countSize.ToString();
                }
            }
        }

        public void Accept()
        {
            if (Singleton<TaskLocationController>.Instance.GetStateOfCurrentTask() == TaskLocationState.NOT_STARTED)
            {
                Singleton<TaskLocationController>.Instance.MakeStartedTask();
            }
            Hide();
        }
    }
}
