/*
 * When the player's object enters this 2D trigger, reports the configured tutorial type to the
 * tutorial controller, if one exists.
 */
using UnityEngine;

public class TutorialSceneTrigger : MonoBehaviour
{
    public TutorialSceneTypes type;

    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject == Singleton<PlayerController>.Instance.gameObject &&
            Singleton<TutorialSceneController>.Instance != null)
        {
            Singleton<TutorialSceneController>.Instance.OnTrigger(type);
        }
    }
}
