using UnityEngine.EventSystems;

/// <summary>
/// A full-screen catcher shown with each tutorial speech cloud: a tap on it lets the dialog go
/// on (TutorialSceneController.NPC_HIDE) and puts the catcher away.
/// </summary>
public class TutorialSceneCloudDisabler : Singleton<TutorialSceneCloudDisabler>, IPointerClickHandler
{
    public TutorialSceneCloudDisabler()
    {
        Instance = this;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        TutorialSceneController.NPC_HIDE = true;
        gameObject.SetActive(false);
    }
}
