/*
 * Snaps a horizontal ScrollRect to evenly spaced pages, one per child of scrollParent. Ending a
 * drag, or slow scrolling reported through OnScroll, starts SnapRect. SnapRect eases
 * horizontalNormalizedPosition to the nearest page or a requested one, taking a time set by
 * distance over speed, then raises onScrollFinish with the page index. Beginning a drag stops
 * running snaps and raises onScrollBegin. isSnapping keeps OnScroll from starting another snap
 * mid-animation.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HorizontalScrollSnap : UIBehaviour, IEndDragHandler, IBeginDragHandler {

    public event Action<int> onScrollFinish;
    public event Action onScrollBegin;

    public ScrollRect scrollRect;
    public RectTransform scrollParent;
    public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);
    public float speed;

    private int count;
    private bool isDragging;
    private Vector2 preVelocity = new Vector2();
    private int target ;
    
    public bool isSnapping;

    private void OnDestroy()
    {
        onScrollFinish = null;
        onScrollBegin = null;
    }

    public void ResetScroll()
    {
        StopAllCoroutines();
        StartCoroutine(SnapRect(0));
        OnScroll();
    }
    #region IBeginDragHandler implementation
    public void OnBeginDrag (PointerEventData eventData)
    {
        isDragging = true;
        StopAllCoroutines();
        if (onScrollBegin != null)
            onScrollBegin();
        isSnapping = false;
    }
    #endregion
    #region IEndDragHandler implementation
    public void OnEndDrag (PointerEventData eventData)
    {
        isDragging = false;
        StartCoroutine(SnapRect());
    }
    #endregion

    public void ScrollTo(int target)
    {
        StopAllCoroutines();
        StartCoroutine(SnapRect(target));
    }

    public void StartSnap(int target = -50)
    {
        StartCoroutine(SnapRect( target));
    }

    public int GetCurrentTarget()
    {
        float startNormal = scrollRect.horizontalNormalizedPosition;
        // With N children, pages sit at multiples of 1/(N-1); for example, 5 children give delta
        // 0.25, so position 0.6 rounds to page 2.
        float delta = 1f / (scrollParent.childCount - 1);
        return Mathf.RoundToInt(startNormal / delta);
    }

    /// <summary>
    /// A target of -50 is the sentinel for snapping to the nearest page instead of a fixed index.
    /// </summary>
    public IEnumerator SnapRect(int target = -50)
    {
        // Indices one past either end are pulled back to the first or last page.
        if(target == -1) target =0;
        if (target == scrollParent.childCount) target = scrollParent.childCount - 1;
        isSnapping = true;
        if (scrollRect == null)
        {
            throw new Exception("Scroll Rect can not be null");
        }
        float startNormal = scrollRect.horizontalNormalizedPosition;
        float delta = 1f / (scrollParent.childCount - 1);
        target = target== -50? Mathf.RoundToInt(startNormal / delta):target;
        float endNormal = delta * target;
        // Duration is the normalized distance divided by speed; for example, moving 0.25 at speed
        // 0.5 takes 0.5 unscaled seconds.
        float duration = Mathf.Abs((endNormal - startNormal) / speed);
        float timer = 0;
        
        while (timer < 1f)
        {
            // Unscaled time keeps the snap animating even when Time.timeScale is zero.
            timer = Mathf.Min(1f, timer + Time.unscaledDeltaTime / duration);
            
            if (float.IsNaN(timer))
            {
                yield return new WaitForEndOfFrame();
                continue;
            }
                
            float value = Mathf.Lerp(startNormal, endNormal, curve.Evaluate(timer));
           
            scrollRect.horizontalNormalizedPosition = value;
            OnScroll();
            yield return new WaitForEndOfFrame();
        }
        if(onScrollFinish!= null)
            onScrollFinish(target);
        isSnapping = false;

    }

    public void OnScroll()
    {
        

        // Velocity under 300 with no drag or snap in progress counts as the scroll settling, so a
        // snap to the nearest page begins.
        if (!isDragging && Vector2.Distance(scrollRect.velocity, Vector2.zero) < 300 && !isSnapping )
        {
           StartCoroutine(SnapRect());   
        }
        
        preVelocity = scrollRect.velocity;
    }
}
