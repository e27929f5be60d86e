/*
 * Checks Neighbour.OverlapBlock, which from a position and a direction returns the next block
 * controller with flags for what it holds. Also checks two physics helpers on a MapTest scene: the
 * ground contact flag, and a body that moves only when its anchor moves.
 */
using UnityEngine;
using Xunit;

public class ProbeTests : MapTest
{
    [Fact]
    public void ProbeGivesTheNextCellAndTheStoneInIt()
    {
        Map.Instance.blocks = new BlockController[6, 6];
        // Index i fills column i % 6 and row i / 6. For example, i = 14 fills cell (2, 2), so all
        // 36 cells of the grid get a filled controller.
        for (int i = 0; i < 36; i++)
            MapController.Instance.InitFilledBlockController(i % 6, i / 6, default(BlockType));
        // The collider lets the probe find the stone by overlap. World (4, -4) is expected to be
        // cell (4, 4), since rows grow downward.
        new GameObject("Stone", typeof(DropStoneBehaviour), typeof(BoxCollider2D)).transform.position = new Vector3(4, -4, 0);

        // Probing one cell right and down from (3, -3) reaches world (4, -4). The asserts expect
        // that cell's controller and the Stone flag.
        Neighbour next = Neighbour.OverlapBlock(new Vector2(3, -3), Direction.Right | Direction.Down, 1, 0.6f);

        Assert.Same(Map.Instance.GetBlockController(4, 4), next.BC);
        Assert.True(next.CheckFlags(Neighbour.NType.Stone));
        // From (1, -1) one cell to the right there is no stone, so the flags are Block and None
        // and Stone is null.
        Neighbour free = Neighbour.OverlapBlock(new Vector2(1, -1), Direction.Right, 1);
        Assert.True(free.CheckFlags(Neighbour.NType.Block | Neighbour.NType.None));
        Assert.True(free.Stone == null);
    }

    [Fact]
    public void GroundContactDropsAndHangerBodyFollowsOnlyItsAnchor()
    {
        GroundCheckBehaviour feet = Create<GroundCheckBehaviour>();
        // The collision handlers are reached by SendMessage, the way Unity's physics messages
        // arrive.
        feet.gameObject.SendMessage("OnCollisionStay2D", new Collision2D());
        Assert.True(feet.IsCollisioned);
        feet.gameObject.SendMessage("OnCollisionExit2D", new Collision2D());
        Assert.False(feet.IsCollisioned);

        GameObject lamp = new GameObject("Lamp");
        lamp.transform.position = new Vector3(10, 0, 0);
        GameObject anchor = new GameObject("Anchor");
        anchor.transform.SetParent(lamp.transform);
        anchor.transform.localPosition = new Vector3(1, 0, 0);
        Rigidbody2D body = Create<Rigidbody2D>();
        anchor.AddComponent<HangerGhost>().Rigidbody2D = body;
        // The anchor sits at world (11, 0, 0), yet after two frames the body is still expected at
        // the origin, because the anchor has not moved.
        Frames(2);
        Assert.Equal(Vector3.zero, body.transform.position);
        lamp.transform.position = new Vector3(12, 0, 0);
        Frames(1);
        // The lamp moves to x = 12, which puts the anchor at 12 + 1 = 13. The body is then
        // expected to have jumped to the anchor's position.
        Assert.Equal(new Vector3(13, 0, 0), body.transform.position);
    }
}
