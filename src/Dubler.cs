/*
 * Copies a target RectTransform's anchored position and scale to its own each frame. With
 * cloneActiveState set it also mirrors the target's active state; otherwise it stops copying while
 * the target is inactive.
 */
using UnityEngine;

public class Dubler : MonoBehaviour
{
    public RectTransform transform;
    public Camera cam;

    public RectTransform targetTransform;
    public Canvas targetCam;

    public bool cloneActiveState;

    private void Update()
    {
        if(!cloneActiveState && !targetTransform.gameObject.activeInHierarchy)
        {
            return;
        }
        transform.anchoredPosition = targetTransform.anchoredPosition;
        this.transform.localScale = targetTransform.localScale;

        if(cloneActiveState && transform.gameObject.activeInHierarchy != targetTransform.gameObject.activeInHierarchy)
        {
            transform.gameObject.SetActive(targetTransform.gameObject.activeInHierarchy);
        }
    }
}
