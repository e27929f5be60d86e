/*
 * Exercises drag and drop in the chest window between chest slots and bag slots, along with
 * merging, blocked slots, saving and pausing. OpenWithChest opens screen 4 and fills chest slots
 * with TNT through the inventory. It then builds the window objects by hand and shows it, so the
 * window reads state the inventory already holds. Drag replays the pointer events of a real drag
 * on the source slot's item and drops it on the target slot. The tests then compare
 * inventory.chestItems and inventoryItems with where the item views ended up.
 */
using System.Collections.Generic;
using MiriZa.SDK.ExEvent;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ChestWindowTests : GameScreenTest
{
    /// <summary>
    /// One pointer event, with no event system behind it, serves every drag call.
    /// </summary>
    readonly PointerEventData pointer = new PointerEventData(null);
    ChestWindowController chest;
    List<SlotContainer> bag;

    /// <summary>The window with 4 chest slots and 6 bag slots, as the scene holds it (hidden).</summary>
    void BuildWindow()
    {
        GameObject window = Inactive("ChestWindow");
        chest = window.AddComponent<ChestWindowController>();
        chest.animator = window.AddComponent<Animation>();
        chest.buttonAnimator = window.AddComponent<Animator>();
        chest.content = Inactive("content", window);
        chest.mask = window.AddComponent<Mask>();
        chest.maskImage = window.AddComponent<Image>();
        GameObject view = Inactive("ItemView");
        ChestWindowDraggableObject drag = view.AddComponent<ChestWindowDraggableObject>();
        drag.canvasGroup = view.AddComponent<CanvasGroup>();
        drag.icon = view.AddComponent<Image>();
        drag.fitter = view.AddComponent<AspectRatioFitter>();
        // Four chest slots and six bag slots, numbered from 0, all sharing the one item view
        // prefab.
        chest.elements = new ChestWindowElement[4];
        for (int i = 0; i < 4; i++)
            chest.elements[i] = Slot<ChestWindowElement>(window, i, view);
        chest.bagPanel = Child<BagPanel>(window);
        bag = chest.bagPanel.slots = new List<SlotContainer>();
        for (int i = 0; i < 6; i++)
            bag.Add(Slot<ChestWindowBagSlot>(chest.bagPanel.gameObject, i, view));
        // Tagged MainCamera, which is how Camera.main finds a camera.
        Camera camera = Create<Camera>();
        camera.tag = "MainCamera";
    }

    /// <summary>
    /// Builds one slot under the parent. It is numbered, uses the shared view as its item prefab
    /// and itself as the item parent, and has one lock object that stays inactive until the window
    /// shows the slot as blocked.
    /// </summary>
    static T Slot<T>(GameObject parent, int number, GameObject view) where T : AbstractChestDropSlot
    {
        T slot = Child<T>(parent);
        slot.slotNumber = number;
        slot.itemPrefab = view;
        slot.parentForItem = slot.transform;
        slot.animator = slot.gameObject.AddComponent<Animator>();
        slot.blockGO = new[] { Inactive("lock", slot.gameObject) };
        return slot;
    }

    void Drag(SlotContainer from, SlotContainer to)
    {
        ChestWindowDraggableObject item = ((AbstractChestDropSlot)from).currentItem;
        item.OnBeginDrag(pointer);
        item.OnDrag(pointer);
        ((AbstractChestDropSlot)to).OnDrop(pointer);
        // Unity's == treats a destroyed component as null, so OnEndDrag is skipped whenever the
        // drop has destroyed the dragged view.
        if (item != null)
            item.OnEndDrag(pointer);
    }

    void OpenWithChest(params int[] counts)
    {
        OpenScreen(4);
        // Each count goes to the chest slot of the same index: (0, 0, 2) puts two TNT in chest
        // slot 2 and leaves slots 0 and 1 empty; false selects the chest, as the chestItems
        // asserts show.
        for (int slot = 0; slot < counts.Length; slot++)
            for (int i = 0; i < counts[slot]; i++)
                inventory.SetItemToSlot(tnt.GetComponent<TNTBehaviour>(), false, slot);
        BuildWindow();
        chest.Show();
    }

    [Fact]
    public void DraggingFromAChestSlotToAnEmptyBagSlotMovesTheItem()
    {
        OpenWithChest(0, 0, 2);
        ChestWindowDraggableObject item = chest.elements[2].currentItem;

        // Bag slot 3 is empty, so the whole stack of 2 moves and the chest entry is removed.
        Drag(chest.elements[2], bag[3]);

        Assert.False(inventory.chestItems.ContainsKey(2));
        Assert.Equal(2, inventory.inventoryItems[3].count);
        Assert.Same(item, ((ChestWindowBagSlot)bag[3]).currentItem);
        // The same view object is reparented to the bag slot and stays active.
        Assert.True(item.gameObject.activeSelf && item.transform.parent == bag[3].transform);
        Assert.Null(chest.elements[2].currentItem);
    }

    [Fact]
    public void ABlockedBagSlotRefusesTheDropAndTheItemGoesBack()
    {
        OpenWithChest(1);
        // Bag slot 4 starts blocked, with its lock shown.
        Assert.True(bag[4].blockGO[0].activeSelf);

        Drag(chest.elements[0], bag[4]);

        // The refused drop leaves the chest count at 1, the bag empty and the view back under its
        // chest slot.
        Assert.Equal(1, inventory.chestItems[0].count);
        Assert.Empty(inventory.inventoryItems);
        Assert.Equal(chest.elements[0].transform, chest.elements[0].currentItem.transform.parent);
    }

    [Fact]
    public void IdenticalItemsDroppedOnEachOtherMergeIntoOneSlot()
    {
        OpenWithChest(2, 3, 1);

        // Stacks of 2 and 3 of the same TNT merge into 5 in the target slot; the source entry and
        // its view are cleared, and no item remains marked as dragged.
        Drag(chest.elements[0], chest.elements[1]);

        Assert.False(inventory.chestItems.ContainsKey(0));
        Assert.Equal(5, inventory.chestItems[1].count);
        Assert.Null(chest.elements[0].currentItem);
        Assert.Null(ChestWindowDraggableObject.draggableItem);
        // An emptied slot keeps its view hidden: a drop there moves the item, it is not lost.
        inventory.ClearSlot(false, 1);
        Drag(chest.elements[2], chest.elements[1]);
        Assert.Equal(1, inventory.chestItems[1].count);
    }

    [Fact]
    public void ABagSlotGivenNoItemShowsEmpty()
    {
        BagSlot slot = Create<BagSlot>();
        slot.icon = Child<Image>(slot.gameObject);
        slot.SetItem((ItemData)null);
        Assert.False(slot.icon.gameObject.activeSelf);
    }

    [Fact]
    public void TheInventorySurvivesARestart()
    {
        OpenWithChest(0, 2);
        Drag(chest.elements[1], bag[0]);
        // Unblocking bag slot 4 must be saved along with the moved stack.
        inventory.UnBlockInventorySlot(4);

        // After Engine.Reset only saved state can bring things back: the stack of 2 turns up in
        // bag slot 0 and slot 4 is unblocked.
        Engine.Reset();
        OpenScreen(4);

        Assert.Equal(2, inventory.inventoryItems[0].count);
        Assert.Same(tnt.GetComponent<TNTBehaviour>(), inventory.inventoryItems[0].item);
        Assert.Empty(inventory.chestItems);
        Assert.False(inventory.IsBlocked(4));
    }

    /// <summary>
    /// Collects the window named in every OnWindowHide event raised while the recorder exists.
    /// </summary>
    class HideRecorder : EventBehaviour
    {
        public readonly List<IWindow> hidden = new List<IWindow>();

        [ExEventHandler(typeof(UIEvents.OnWindowHide))]
        void OnHide(UIEvents.OnWindowHide e) { hidden.Add(e.type); }
    }

    [Fact]
    public void APauseClosesTheWindowAndReportsItHiddenForTheBackKey()
    {
        OpenWithChest(1);
        HideRecorder recorder = Create<HideRecorder>();
        // A drag is begun and left open, so the pause has to clear it.
        chest.elements[0].currentItem.OnBeginDrag(pointer);

        chest.OnApplicationPause(true);

        Assert.False(chest.gameObject.activeSelf);
        Assert.Null(ChestWindowDraggableObject.draggableItem);
        // The hide event names the chest window, exactly once.
        Assert.Equal(new IWindow[] { chest }, recorder.hidden);
    }
}
