using UnityEngine;

/// <summary>
/// A ground cell of the map, made by MapController.InitFilledBlockController: its block type,
/// what it holds (ContainType), and whether its floor gives way. Position is its place in the
/// world (x, -row). It cannot be dug while it holds a stone.
/// </summary>
public class FilledBlockController : BlockController
{
    public BlockType Type;
    public ContainObjectType ContainType;
    public bool IsFloorFall;

    public Vector2 Position
    {
        get { return transform.position; }
    }

    public override bool IsDigable
    {
        get { return !IsEmpty && ContainType == ContainObjectType.None; }
    }
}
