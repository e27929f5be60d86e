/*
 * Describes what occupies the map cell beside a position: OverlapBlock shifts the position by the
 * direction, reads the block from the MapController grid and the stone from a physics point test,
 * and packs both into a Neighbour. The properties classify that pair, with a stone taking
 * precedence over a block.
 */
using UnityEngine;

public struct Neighbour
{

    /// <summary>
    /// Type yields only Stone, Block or None; CheckFlags can test several at once.
    /// </summary>
    [System.Flags]
    public enum NType
    {
        Stone = 1,
        Block = 2,
        DestroyTrap = 4,
        None = 8
    }
    public DropStoneBehaviour Stone;
    public BlockController BC;

    public NType Type
    {
        get
        {
            if (Stone != null)
            {
                return NType.Stone;
            }
            if (BC != null)
            {
                return NType.Block;
            }
            return NType.None;
        }
    }

    public Collider2D Collider
    {
        get
        {
            if (BC != null && !BC.IsEmpty)
            {
                return BC.GetComponent<Collider2D>();
            }
            return null;
        }
    }

    /// <summary>
    /// With a stone present Type is Stone, so the Block-based checks below are false even when the
    /// block is empty.
    /// </summary>
    public bool IsEmptyBlockWithStone => Type == NType.Stone;
    public bool IsEmptyBlockWithoutStone => Type == NType.Block && BC.IsEmpty;
    public bool IsEmptyOrNull => Type == NType.None || (Type == NType.Block && BC.IsEmpty);
    public bool IsEmptyBlockWithoutStoneOrNull => IsEmptyBlockWithoutStone || Type == NType.None;
    public bool IsEmpty => BC != null && BC.IsEmpty;
    public bool IsTopDoor => BC != null && BC.IsTopDoor;
    public bool IsDigable => BC != null && BC.IsDigable;

    /// <summary>
    /// Example: CheckFlags(Stone | Block) is true if either is present; a probe that found nothing
    /// matches None.
    /// </summary>
    public bool CheckFlags(NType flags){
        return (Type & flags) != 0;
    }

    /// <summary>
    /// One-slot buffer shared by every call, so only the first collider hit is kept; a probe that
    /// hits nothing reports no stone.
    /// </summary>
    public static Collider2D[] noAllocLoc = new Collider2D[1];
    /// <summary>
    /// Direction flags combine, so diagonals shift both axes. Example: from (5, 2) with Down and
    /// overlap 0.4 the probe is (5, 1.6), cell (5, 2); with no block there and y &gt; 0 it retries
    /// at (5, 1.3), cell (5, 1).
    /// </summary>
    public static Neighbour OverlapBlock(Vector2 position, Direction direction, int _mapLayerMask, float overlap = 0.6f)
    {

        position.x += (direction & Direction.Right) == Direction.Right ? overlap : 0;
        position.x -= (direction & Direction.Left) == Direction.Left ? overlap : 0;

        position.y += (direction & Direction.Up) == Direction.Up ? overlap : 0;
        position.y -= (direction & Direction.Down) == Direction.Down ? overlap : 0;

        BlockController fbc = MapController.getBC(Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.y));
        int hits = Physics2D.OverlapPointNonAlloc(position, noAllocLoc,  _mapLayerMask);
        if (position.y > 0 && fbc == null && (direction & Direction.Down) == Direction.Down)
        {
            position.y -= 0.3f;
            fbc = MapController.getBC((int)Mathf.Round(position.x), (int)Mathf.Round(position.y));
            hits = Physics2D.OverlapPointNonAlloc(position, noAllocLoc,  _mapLayerMask);
        }

        return new Neighbour()
        {
            BC = fbc,
            Stone = hits > 0 ? noAllocLoc[0].GetComponent<DropStoneBehaviour>() : null
        };
    }
}
