/*
 * Checks that a quest target shows an item's sprite, found by GUID among ItemsController's
 * prefabs, at a matching aspect ratio, and that the daily-quest completion window closes after OK.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DailyQuestTests : QuestTest
{
    const string GUID = "0f8fad5b-d9cb-469f-a165-70867728950e";

    [Fact]
    public void TargetShowsTheItemSpriteWithItsAspect()
    {
        ItemsController items = Create<ItemsController>();
        GameObject prefab = new GameObject("item");
        // Kept inactive so the prefab's components do not run.
        prefab.SetActive(false);
        prefab.AddComponent<GuidForObject>().ItemGUIDString = GUID;
        ItemBehaviour item = prefab.AddComponent<ItemBehaviour>();
        item.SpriteRenderer = prefab.AddComponent<SpriteRenderer>();
        item.SpriteRenderer.sprite = Sprite.Create(null, new Rect(0, 0, 2, 1), Vector2.zero, 100);
        items.itemsPrefabs = new List<ItemBehaviour> { item };
        QuestTargetController target = Create<QuestTargetController>();
        target.Image = new GameObject().AddComponent<Image>();
        AspectRatioFitter fitter = target.Image.gameObject.AddComponent<AspectRatioFitter>();

        target.SetSprite(new Guid(GUID));
        Assert.Same(item.SpriteRenderer.sprite, target.Image.sprite);
        // The 2 by 1 sprite rect gives an aspect ratio of 2.
        Assert.Equal(2f, fitter.aspectRatio);
    }

    [Fact]
    public void CompletionWindowHidesOnOk()
    {
        Start();
        GameObject go = new GameObject("CompleteDailyQuest");
        go.AddComponent<Animator>();
        go.AddComponent<CompleteDailyQuestController>().OKButton();
        // The window is still up five frames after OK and gone after seven.
        Frames(5);
        Assert.True(go.activeSelf);
        Frames(2);
        Assert.False(go.activeSelf);
    }
}
