/*
 * A speech cloud that sets NPC_HIDE to true when enabled, which ends the camera scaler's middle
 * wait, and sets it to false when disabled. Enabling it also activates the cloud disabler.
 * InitAndShow places the cloud, sets its localized key and plays Show.
 */
using SmartLocalization.Editor;
using UnityEngine;

public class TutorialSceneCloud : MonoBehaviour
{
    public Animation animation;
    public LocalizedText message;
    public SpriteRenderer renderer;
    
    void OnEnable()
    {
        TutorialSceneController.NPC_HIDE = true;
        Singleton<TutorialSceneCloudDisabler>.Instance.gameObject.SetActive(true);
    }

    public void InitAndShow(string text, Vector3 position, bool flipXCloud)
    {
        gameObject.SetActive(true);
        transform.position = position;
        animation.Play("Show");
        message.SetKey(text, false); 
        transform.localScale = new Vector3(flipXCloud ? 1 : -1, 1);
        // The text scale takes the same sign as the cloud scale, so the two flips cancel and the
        // message always reads unmirrored.
        message.transform.localScale = new Vector3(flipXCloud ? .004f : -.004f, .004f);
    }

    public void Hide()
    {
        animation.Play("Hide");
    }

    void OnDisable()
    {
        TutorialSceneController.NPC_HIDE = false;
    }
}
