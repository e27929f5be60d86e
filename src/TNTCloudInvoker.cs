/*
 * Shows a cloud animation attached to the player when the player enters this trigger during either
 * of two tutorial steps, and plays it in reverse when the player leaves. Start moves the cloud
 * under the player at a fixed offset and scale and then hides it, so later enter events only need
 * to activate it and play it.
 */
using UnityEngine;

public class TNTCloudInvoker : MonoBehaviour
{
    public Animator cloud;

    void Start()
    {
        cloud.transform.SetParent(Singleton<PlayerController>.Instance.transform);
        cloud.transform.localPosition = new Vector3(.39f, .82f);
        cloud.transform.localScale= new Vector3(1.5f,1.5f);

        cloud.gameObject.SetActive(false);
    }

    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (Singleton<TutorialSceneController>.Instance != null && Singleton<TutorialSceneController>.Instance._currentTutorial != null)
        {
          if (Singleton<TutorialSceneController>.Instance._currentTutorial.type == TutorialSceneTypes.SECOND_ITEM_DIG_AROUND ||
            Singleton<TutorialSceneController>.Instance._currentTutorial.type == TutorialSceneTypes.SECOND_ITEM_SAM){
            if (other.gameObject == Singleton<PlayerController>.Instance.gameObject){
                cloud.gameObject.SetActive(true);
                cloud.Play("CloudAnim");
            }
          }
        }
       
    }

    public virtual void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject == Singleton<PlayerController>.Instance.gameObject){
            // The reverse clip plays only if CloudAnim is the current state on base layer 0;
            // otherwise leaving the trigger changes nothing.
            if (cloud.GetCurrentAnimatorStateInfo(0).IsName("CloudAnim")){
                cloud.Play("CloudAnimReverse");
            }
        }
    }
}
