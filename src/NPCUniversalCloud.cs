/*
 * Shows an NPC speech cloud with a localized message at a given position and runs a callback when
 * the cloud's object is disabled. Enabling and disabling keep TutorialSceneController.NPC_HIDE in
 * step with the cloud's visibility.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization.Editor;

public class NPCUniversalCloud : MonoBehaviour {

    public Animation animation;

    public LocalizedText message;

    System.Action _callback;

    void OnEnable()
    {
        TutorialSceneController.NPC_HIDE = false;
        TutorialSceneCloudDisabler.Instance.gameObject.SetActive(true);
    }

    public void InitAndShow(string text, Vector3 position, bool flipXCloud, System.Action callback)
    {
        TutorialSceneController.NPC_HIDE = false;
        gameObject.SetActive(true);

        transform.position = position;
        animation.Play("Show");
        message.SetKey(text, false);
        // flipXCloud true gives an x scale of 1 and false gives -1; the message's x scale takes
        // the same sign at 0.004.
        transform.localScale = new Vector3(flipXCloud ? 1 : -1, 1);
        message.transform.localScale = new Vector3(flipXCloud ? 0.004f : -0.004f, 0.004f);
        // Stored and never cleared, so every later disable runs the same callback again.
        _callback = callback;
    }

    public void Hide()
    {
        animation.Play("Hide");
    }

    void OnDisable()
    {
        TutorialSceneController.NPC_HIDE = true;
        if (_callback != null)
        {
            _callback();
        }
    }
}
