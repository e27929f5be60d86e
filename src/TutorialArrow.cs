/*
 * On each enable, after a 0.01 s delay, checks whether the arrow sprite is visible to any camera
 * and calls the matching visibility handler.
 */
using UnityEngine;

public class TutorialArrow : MonoBehaviour
{
    public SpriteRenderer image;

    void OnEnable()
    {
        Invoke("CheckSideArrow", 0.01f);
    }

    void CheckSideArrow()
    {
        if (image.isVisible)
        {
            OnBecameVisible();
        }
        else
        {
            OnBecameInvisible();
        }
    }

    public void OnBecameInvisible()
    {
    }

    public void OnBecameVisible()
    {
    }
}
