/*
 * Tests the item panel that pops up over the game screen. BuildPanel makes a hidden panel with a
 * ring layout, a column layout placed at x = 470, and three inventory elements, each with a hidden
 * lock object. Tests open the panel at a touch point and wait five frames for the opening to
 * settle. They then tap elements to use or unblock items, close and reopen the panel, or combine
 * it with the pause panel and the Escape key.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ItemPanelTests : GameScreenTest
{
    ItemPanelController panel;

    /// <summary>The item panel with three slots, hidden as the scene holds it.</summary>
    void BuildPanel()
    {
        GameObject go = Inactive("ItemPanel");
        panel = go.AddComponent<ItemPanelController>();
        panel.CircleLayoutGroup = go.AddComponent<CircleLayoutGroup>();
        panel.VerticalLayoutGroup = go.AddComponent<VerticalLayoutGroup>();
        panel.horizontalPosition = new GameObject("column").transform;
        // The column's position, where every column open places the panel.
        panel.horizontalPosition.localPosition = new Vector3(470, 0, 0);
        Set(panel, "_bagBackground", Child<RectTransform>(go));
        Set(panel, "_bagIcon", Child<RectTransform>(go));
        panel.elements = new InventoryElement[3];
        for (int i = 0; i < 3; i++)
        {
            InventoryElement element = panel.elements[i] = Child<InventoryElement>(go);
            element.slotNumber = i;
            element.icon = Child<Image>(element.gameObject);
            element.countText = Child<Text>(element.gameObject);
            // Each slot's lock starts hidden as a child of its element.
            element.blockedObjects = new[] { Inactive("lock", element.gameObject) };
        }
    }

    [Fact]
    public void TappingAnItemUsesItUnderGroundAndAboveOnlyIfItMay()
    {
        OpenScreen();
        BuildPanel();
        TNTBehaviour item = tnt.GetComponent<TNTBehaviour>();
        inventory.SetItemToSlot(item, true, 0);
        // Two calls stack the TNT in slot 0 to a count of 2.
        inventory.SetItemToSlot(item, true, 0);
        dog.transform.position = new Vector3(3, 2, 0);
        panel.Open(Vector2.zero);
        Frames(5);
        Assert.Same(item, panel.elements[0].item);

        // At y = 2, above ground, the tap uses nothing: the count stays 2 and the panel stays
        // open.
        panel.elements[0].OnClick();
        Assert.Equal(2, inventory.inventoryItems[0].count);
        Assert.True(panel.IsOpened());

        dog.transform.position = new Vector3(3, -4, 0);
        // At y = -4, under ground, the tap uses one TNT, and the panel is hidden five frames
        // later.
        panel.elements[0].OnClick();
        Assert.Equal(1, inventory.inventoryItems[0].count);
        Frames(5);
        Assert.False(panel.gameObject.activeSelf);
    }

    [Fact]
    public void OpensAsARingWithRoomAroundTheTouchElseAsAColumn()
    {
        OpenScreen();
        BuildPanel();

        // At (400, 0) the panel opens as a column at (470, 0, 0); at (300, -700) it opens as a
        // ring placed on the touch point.
        panel.Open(new Vector2(400, 0));
        Assert.True(panel.VerticalLayoutGroup.enabled && !panel.CircleLayoutGroup.enabled);
        Assert.Equal(new Vector3(470, 0, 0), panel.transform.localPosition);

        panel.Open(new Vector2(300, -700));
        Assert.True(panel.CircleLayoutGroup.enabled && !panel.VerticalLayoutGroup.enabled);
        Assert.Equal(new Vector3(300, -700, 0), panel.transform.localPosition);

        // The fixed-spot open is the column, after a ring too.
        Frames(5);
        panel.Close(false);
        Frames(5);
        panel.Open(Vector3.zero);
        Assert.True(panel.VerticalLayoutGroup.enabled && !panel.CircleLayoutGroup.enabled);
        Assert.Equal(new Vector3(470, 0, 0), panel.transform.localPosition);
    }

    [Fact]
    public void ATapWhileThePanelClosesOpensItAgain()
    {
        OpenScreen();
        BuildPanel();
        panel.Open(Vector2.zero);
        Frames(5);
        panel.Close(false);
        // Open right after Close, before the close has finished, reopens the panel, and five
        // frames later every element is back at scale 0.8.
        panel.Open(Vector2.zero);
        Frames(5);
        Assert.True(panel.gameObject.activeSelf && panel.IsOpened());
        Assert.All(panel.elements, element => Assert.Equal(Vector3.one * 0.8f, element.transform.localScale));
    }

    [Fact]
    public void ATapOnABlockedSlotOnlyUnblocksIt()
    {
        // Slot 1 starts blocked, so its lock is shown once the panel opens.
        OpenScreen(1);
        BuildPanel();
        panel.Open(Vector2.zero);
        Frames(5);
        Assert.True(panel.elements[1].blockedObjects[0].activeSelf);

        // The tap only unblocks: the inventory clears the block at once, the lock hides a frame
        // later and the panel stays open.
        panel.elements[1].OnClick();

        Assert.False(inventory.IsBlocked(1));
        Frames(1);
        Assert.False(panel.elements[1].blockedObjects[0].activeSelf);
        Assert.True(panel.IsOpened());
    }

    [Fact]
    public void AnItemUsedWhileThePanelOpensClosesItOnceOpen()
    {
        OpenScreen();
        BuildPanel();
        inventory.SetItemToSlot(tnt.GetComponent<TNTBehaviour>(), true, 0);
        dog.transform.position = new Vector3(3, -4, 0);
        panel.Open(Vector2.zero);
        Frames(1);
        // The tap comes one frame into the opening; the panel still closes within 8 frames, and
        // CanClick is true again afterwards.
        panel.elements[0].OnClick();
        Frames(8);
        Assert.False(panel.gameObject.activeSelf);
        Assert.True(ItemPanelController.CanClick);
    }

    [Fact]
    public void ThePauseAndTheBagClosedInEitherOrderLetTheGameRun()
    {
        SceneManager.LoadScene("Main");
        OpenScreen();
        BuildPanel();
        Create<BackButtonBehaviour>();
        PausePanel pause = PausePanel.Instance;
        pause.anim = pause.gameObject.AddComponent<Animation>();
        PauseButtonController button = pause.pauseButton = Create<PauseButtonController>();
        button.animation = button.gameObject.AddComponent<Animation>();
        button.panel = pause;
        // On the first pass the button opens and closes the pause before Escape closes the bag,
        // leaving time at 1. On the second pass Escape closes the bag while the pause is open, so
        // time stays 0 until the button closes the pause.
        foreach (bool bagFirst in new[] { false, true })
        {
            panel.Open(Vector2.zero);
            Frames(5);
            button.OnClick();
            Frames(2);
            if (!bagFirst)
                button.OnClick();
            Engine.Press(KeyCode.Escape);
            Frames(5);
            Assert.Equal(bagFirst ? 0f : 1f, Time.timeScale);
            if (bagFirst)
                button.OnClick();
            Frames(2);
            Assert.False(panel.gameObject.activeSelf || pause.pauseGO.activeSelf);
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
