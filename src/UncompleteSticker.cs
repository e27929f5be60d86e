/*
 * A sticker that opens and closes with In and Out Spine animations when clicked, and can hand over
 * to another sticker object. Start clears the listed slots and poses the sticker closed. Clicks
 * are ignored while an animation is playing. StartChange swaps to changeSticker at once when
 * closed; when open, it closes first, and OnClose makes the swap when that close completes.
 */
using Assets.Scripts.Engine;
using MiriZa.SDK.ExEvent;
using SmartLocalization;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class UncompleteSticker : Singleton<UncompleteSticker>
{
    [Serializable]
    public class ItemPanel
    {
        public Image item;
        public Text count;
        public GameObject checkbox;
        public GameObject countBg;
    }

    public List<ItemPanel> panels;
    public string[] slotToDisable;
    public SkeletonAnimation animation;
    bool startChangerOnClose;
    public GameObject changeSticker;
    bool isOpened;
    bool animPlaying;

    public UncompleteSticker()
    {
        Singleton<UncompleteSticker>.Instance = this;
    }

    public void Init()
    {
    }

    void Start()
    {
        foreach(var slot in slotToDisable)
        {
            animation.skeleton.SetAttachment(slot, null);
        }
        // Updating with the frame's delta applies the Out pose immediately, which matches isOpened
        // starting as false.
        animation.AnimationName = "Out";
        animation.Update(Time.deltaTime);
        // Every animation completion clears the playing flag. Clicks are therefore accepted again
        // only after In or Out has finished (End would come at once, when the next one replaces it).
        animation.state.Complete += (state) =>
        {
            animPlaying = false;
            OnClose();
        };
    }

    public void Click()
    {
        // The flag is cleared only by the Complete handler set up in Start.
        if (animPlaying) return;

        animPlaying = true;
        if (isOpened)
        {
            Close();
        }
        else
        {
            Open();
        }
    }

    void Open()
    {
        isOpened = true;
        animation.AnimationName = "In";
        SoundsController.instance.PlaySoundSecondary(AudioTypes.STICKER_OPEN);
    }

    void Close()
    {
        isOpened = false;
        animation.AnimationName = "Out";
        SoundsController.instance.PlaySoundSecondary(AudioTypes.STICKER_CLOSE);
    }

    public void StartChange()
    {
        if (!isOpened)
        {
            changeSticker.SetActive(true);
            gameObject.SetActive(false);
            return;
        }

        // The flag is set after Close, but it is still in place before Out completes, because
        // Complete fires later.
        Close();
        startChangerOnClose = true;
    }

    public void OnClose()
    {
        // This runs after every animation completion, but it acts only when StartChange asked for
        // the switch.
        if (!startChangerOnClose) return;
        startChangerOnClose = false;

        changeSticker.SetActive(true);
        gameObject.SetActive(false);
    }

    void SetText(ItemPanel panel, int i)
    {
    }

    /// <summary>
    /// The object found for the GUID must carry an ItemBehaviour.
    /// </summary>
    void SetSprite(Image image, Guid guid)
    {
        var item = Singleton<ItemsController>.Instance.SearchByGUID(guid).GetComponent<ItemBehaviour>();
        image.sprite = item.SpriteRenderer.sprite;
    }
}
