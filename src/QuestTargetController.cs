/*
 * Displays one quest target: an item's sprite with its aspect ratio corrected, a text, and either
 * a completed mark or the count background.
 */
using MiriZa.SDK.Extensions.IEnumerableExtensions;
using System;
using UnityEngine;
using UnityEngine.UI;

public class QuestTargetController : MonoBehaviour
{
    public Text Text;
    public GameObject CountBg;
    public Image Image;
    public GameObject Completed;

    void Start()
    {
        // Start fails early if Text or Image is unassigned. CountBg and Completed are not checked.
        if (Text == null) throw new NullReferenceException("Text");
        if (Image == null) throw new NullReferenceException("Image");
    }

    //itemGuid is ItemGUID
    public void SetSprite(Guid itemGuid)
    {
        // The object found for the GUID must carry an ItemBehaviour. The ratio is the sprite
        // bounds' width over height; for example, 1.5 by 3 gives 0.5.
        var item = Singleton<ItemsController>.Instance
            .SearchByGUID(itemGuid)
            .GetComponent<ItemBehaviour>();
        Image.sprite = item.SpriteRenderer.sprite;
        var aspect = Image.GetComponent<AspectRatioFitter>();
        if (aspect != null)
        {
            aspect.aspectRatio = Image.sprite.bounds.size.x / Image.sprite.bounds.size.y;
        }
    }

    public void SetText(string str)
    {
        Text.text = str;
    }

    public void SetToCompleted()
    {
        Completed.SetActive(true);
        CountBg.SetActive(false);
    }

    public void SetToUncompleted()
    {
        Completed.SetActive(false);
        CountBg.SetActive(true);
    }
}
