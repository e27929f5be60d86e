/*
 * Shows or hides its object in response to tutorial state changes for one scene type. It listens
 * for its whole life, from Awake to OnDestroy, so it still reacts while inactive.
 */
using UnityEngine;

public class TutorialSceneDependObject : MonoBehaviour
{
    public TutorialSceneTypes type;
    public bool EnableOnStart;
    public bool DisableIfFinished;

    void Awake()
    {
        TutorialSceneController.OnSceneTutorialStateChange += OnSceneTutorialStateChange;
        // EnableOnStart keeps the object hidden until its tutorial starts or finishes.
        if (EnableOnStart)
        {
            this.gameObject.SetActive(false);
        }
    }

    private void OnSceneTutorialStateChange(TutorialSceneTypes type,
        TutorialSceneController.TutorialState state)
    {
        if (type != this.type)
        {
            return;
        }

        if (EnableOnStart)
        {
            if (state == TutorialSceneController.TutorialState.STARTED ||
                state == TutorialSceneController.TutorialState.FINISHED)
            {
                this.gameObject.SetActive(true);
            }
        }

        // This runs after the enable step, so with both flags set a FINISHED state leaves the
        // object inactive.
        if (DisableIfFinished &&
            state == TutorialSceneController.TutorialState.FINISHED)
        {
            this.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        TutorialSceneController.OnSceneTutorialStateChange -= OnSceneTutorialStateChange;
    }
}
