/*
 * Tests picking up a buried item. Dig opens the screen, optionally fills the bag with inBag items
 * named x, builds a 3 by 3 block grid with a bone spawned in cell (1, 1), and lets the dog dig
 * right from (0, -1) for one frame.
 */
using UnityEngine;
using Xunit;

public class ItemPickupTests : GameScreenTest
{
    const string GUID = "7c1d2e3f-4a5b-4c6d-8e7f-901a2b3c4d5e";

    /// <summary>Three ground rows with an item buried in cell (1, 1); the dog digs right from (0, -1).</summary>
    ItemBehaviour Dig(int inBag = 0)
    {
        OpenScreen();
        for (int i = 0; i < inBag; i++)
            BagController.Instance.AddItem("x");
        Map.Instance.blocks = new BlockController[3, 3];
        MapController map = Create<MapController>();
        for (int i = 0; i < 9; i++)
            map.InitFilledBlockController(i % 3, i / 3, default(BlockType));
        GameObject prefab = Inactive("Bone");
        prefab.AddComponent<GuidForObject>().ItemGUIDString = GUID;
        prefab.AddComponent<ItemBehaviour>();
        ItemsController items = Create<ItemsController>();
        // Cell (1, 1) is the block to the right of the dog's start at (0, -1).
        ItemBehaviour item = items.SpawnItem((FilledBlockController)Map.Instance.GetBlockController(1, 1), prefab);
        dog.transform.position = new Vector3(0, -1, 0);
        // With digSpeed 10 the dig reaches the item within the single frame that follows.
        dog.digSpeed = 10;
        dog.Move(Direction.Right);
        Frames(1);
        return item;
    }

    [Fact]
    public void DiggingToAnItemPutsItInTheBag()
    {
        ItemBehaviour item = Dig();
        Assert.Equal(new[] { GUID }, BagController.Instance.Items);
        // Unity's == reports the picked item as destroyed, and the world's item list is empty.
        Assert.True(item == null);
        Assert.Empty(ItemsController.Instance.Items);
    }

    [Fact]
    public void AFullBagLeavesTheItemWhereItLies()
    {
        // Five items fill the bag, so the dug item stays in the world.
        ItemBehaviour item = Dig(5);
        Assert.DoesNotContain(GUID, BagController.Instance.Items);
        Assert.Same(item, Assert.Single(ItemsController.Instance.Items));
    }
}
