/*
 * Sizes the image once at Start so its sprite covers the nearest ancestor CanvasScaler's rect
 * while keeping the sprite's aspect ratio. An ancestor with a CanvasScaler is required.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class BestFitImage : MonoBehaviour
{
    void Start()
    {
        Sprite sprite = GetComponent<Image>().sprite;
        Transform parent = gameObject.transform.parent;
        while (parent.GetComponent<CanvasScaler>() == null)
        {
            parent = parent.parent;
        }

        CanvasScaler scaler = parent.GetComponent<CanvasScaler>();
        // The larger ratio wins, so the image fills both axes: a 1080x1920 canvas and a 1000x1000
        // sprite give max(1.08, 1.92) = 1.92 and a size of 1920x1920.
        float scale = Mathf.Max(
            scaler.gameObject.GetComponent<RectTransform>().sizeDelta.x / sprite.rect.width,
            scaler.gameObject.GetComponent<RectTransform>().sizeDelta.y / sprite.rect.height
        );
        GetComponent<RectTransform>().sizeDelta = scale * new Vector2(sprite.rect.width, sprite.rect.height);
    }
}
