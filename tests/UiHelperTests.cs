/*
 * Checks UI helpers by building a small object tree, running frames and reading back the transform
 * each helper adjusts. The helpers covered are background fitting, arrow tilt limits and page
 * snapping in a horizontal scroll view.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>UI and visual helpers.</summary>
public class UiHelperTests : GameTest
{
    [Fact]
    public void BestFitImageCoversTheCanvasKeepingItsAspect()
    {
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(CanvasScaler));
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1920f, 1080f);
        GameObject background = new GameObject("Background", typeof(RectTransform));
        background.transform.SetParent(canvas.transform);
        background.AddComponent<BestFitImage>();
        // A 1000 by 500 sprite has an aspect of 2:1. To cover 1920 by 1080, its height becomes
        // 1080 and its width 2 × 1080 = 2160, wider than the canvas.
        background.GetComponent<Image>().sprite = Sprite.Create(null, new Rect(0f, 0f, 1000f, 500f), new Vector2(0.5f, 0.5f), 100f);
        Frames(1);
        Assert.Equal(new Vector2(2160f, 1080f), background.GetComponent<RectTransform>().sizeDelta);
    }

    [Fact]
    public void TiltIsClampedToSixtyDegreesEitherWay()
    {
        AngleLimiter limiter = Create<AngleLimiter>();
        limiter.RectTransform = new GameObject("Arrow", typeof(RectTransform)).GetComponent<RectTransform>();
        Transform arrow = limiter.RectTransform.transform;
        arrow.localRotation = Quaternion.Euler(0f, 0f, 70f);
        Frames(1);
        // 70° clamps to 60°, and the limiter also sets the arrow's height to 250.
        Assert.Equal(60f, arrow.localRotation.eulerAngles.z, 2);
        Assert.Equal(250f, limiter.RectTransform.sizeDelta.y);

        arrow.localRotation = Quaternion.Euler(0f, 0f, -70f);
        Frames(1);
        // −70° clamps to −60°, which eulerAngles reports as 300. 30° is inside the range and is
        // left alone.
        Assert.Equal(300f, arrow.localRotation.eulerAngles.z, 2);
        arrow.localRotation = Quaternion.Euler(0f, 0f, 30f);
        Frames(1);
        Assert.Equal(30f, arrow.localRotation.eulerAngles.z, 2);
    }

    HorizontalScrollSnap Pages(int count)
    {
        GameObject content = new GameObject("Content", typeof(RectTransform));
        // Empty pages under the content, among which the snap divides its normalized position.
        for (int i = 0; i < count; i++)
            new GameObject("Page" + i).transform.SetParent(content.transform);
        HorizontalScrollSnap snap = Create<HorizontalScrollSnap>();
        snap.scrollRect = Create<ScrollRect>();
        snap.scrollParent = content.GetComponent<RectTransform>();
        snap.speed = 1f;
        return snap;
    }

    [Fact]
    public void ScrollSnapsToTheNearestPageAfterADrag()
    {
        HorizontalScrollSnap snap = Pages(5);
        int finished = -1;
        snap.onScrollFinish += page => finished = page;
        // Five pages sit at 0, 0.25, 0.5, 0.75 and 1. After the drag, 0.6 is nearest 0.5, so page
        // 2 is reported.
        snap.scrollRect.horizontalNormalizedPosition = 0.6f;
        snap.OnBeginDrag(new PointerEventData(null));
        snap.OnEndDrag(new PointerEventData(null));
        Frames(5);
        Assert.Equal(2, finished);
        Assert.Equal(0.5f, snap.scrollRect.horizontalNormalizedPosition, 3);
    }

    [Fact]
    public void ScrollOnePagePastTheEndStopsAtTheLastPage()
    {
        HorizontalScrollSnap snap = Pages(5);
        int finished = -1;
        snap.onScrollFinish += page => finished = page;
        // Index 5 is past the last page, 4, so the scroll ends at 4 with position 1.
        snap.ScrollTo(5);
        Frames(15);
        Assert.Equal(4, finished);
        Assert.Equal(1f, snap.scrollRect.horizontalNormalizedPosition, 3);
    }
}
