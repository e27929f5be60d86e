/*
 * Deactivates or destroys its object depending on whether the tutorial is running: one flag hides
 * it during the tutorial, another hides it outside the tutorial, and a third destroys the object
 * instead. The check runs at Start when no loading screen is active. Otherwise it runs when
 * InitByLocation or OnFinishLoad arrives. Each handler then destroys this component, so normally
 * the check happens once.
 */
using MiriZa.SDK.ExEvent;
using UnityEngine;

public class TutorialDependObject : EventBehaviour
{
    public bool disableIfTutorial;
    public bool disableIfNotTutorial;
    public bool destroyInsteadOfDisable;

    void Start()
    {
        if (!LoadingScreen.IS_LOADING_NOW)
        {
            // The event argument is not read, so null is passed.
            InitByLocation(null);
        }
    }

    [ExEventHandler(typeof(ApplicationEvents.InitByLocation))]
    public void InitByLocation(ApplicationEvents.InitByLocation e)
    {
        if (disableIfNotTutorial && !LevelController.ISTutorialStarted())
        {
            if (!destroyInsteadOfDisable)
                gameObject.SetActive(false);
            else
                Destroy(gameObject);
        }
        if (disableIfTutorial && LevelController.ISTutorialStarted())
        {
            if (!destroyInsteadOfDisable)
                gameObject.SetActive(false);
            else
                Destroy(gameObject);
        }
        Destroy(this);
    }

    [ExEventHandler(typeof(ApplicationEvents.OnFinishLoad))]
    public void OnLoad(ApplicationEvents.OnFinishLoad e)
    {
        if (disableIfNotTutorial && !LevelController.ISTutorialStarted())
        {
            if (!destroyInsteadOfDisable)
                gameObject.SetActive(false);
            else
                Destroy(gameObject);
        }
        if (disableIfTutorial && LevelController.ISTutorialStarted())
        {
            if (!destroyInsteadOfDisable)
                gameObject.SetActive(false);
            else
                Destroy(gameObject);
        }
        Destroy(this);
    }
}
