/*
 * A world button trigger that also manages the shop tutorial arrow. Entering on level -1 while the
 * button can open hides both arrows; leaving on level 0 during a shop tutorial shows the local
 * arrow and reparents the screen arrow onto it. Instance is set in Awake, so it is null until this
 * object wakes.
 */
using SmartLocalization;
using UnityEngine;

public class ShopTutorialSceneTrigger : WorldButtonTrigger
{
    public GameObject arrow;

    public static ShopTutorialSceneTrigger Instance;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        if (LevelController.currentLevel == -1 && CanOpen())
        {
            arrow.SetActive(false);
            InterfaceController.instance.screenArrow.gameObject.SetActive(false);
            return;
        }
    }

    public override void OnTriggerExit2D(Collider2D other)
    {
        base.OnTriggerExit2D(other);
        if (LevelController.currentLevel == 0 &&
            Singleton<TutorialSceneController>.Instance._currentTutorial != null &&
            Singleton<TutorialSceneController>.Instance._currentTutorial.ShopTutorial)
        {
            arrow.SetActive(true);
            InterfaceController.instance.screenArrow.SetParent(Instance.arrow);
            InterfaceController.instance.screenArrow.gameObject.SetActive(true);
            // Runs its LateUpdate right after reparenting rather than waiting for the engine's
            // late update pass.
            InterfaceController.instance.screenArrow.LateUpdate();
            return;
        }
    }

    protected override bool CanOpen()
    {
        return base.CanOpen();
    }
}
