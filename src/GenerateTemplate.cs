using System;
using UnityEngine;

/// <summary>
/// A hand-made piece of map that MapGenerator draws into the ground: SizeX by SizeY cells, each a
/// TemplateObject (what goes there, its prefab and its parameters), the chests it may hold, and
/// where it goes.
/// </summary>
[Serializable]
public class GenerateTemplate
{
    public int SizeX;
    public int SizeY;
    /// <summary>
    /// The cells row by row: cell (x, y) is tiles[y * SizeX + x].
    /// </summary>
    public TemplateObject[] tiles;
    public ChestBehaviour[] chests;
    public bool notRandomPos;
    public Vector2 notRandomPosCpprds;
    public bool blockedLayers;
    public bool isLeftTemplate;

    public TemplateObject GetTileObject(int x, int y)
    {
        return tiles[y * SizeX + x];
    }

    public GenerateTemplateDesignations GetTileValue(int x, int y)
    {
        return GetTileObject(x, y).typ;
    }
}
