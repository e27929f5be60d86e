using System;
using UnityEngine;

/// <summary>
/// One layer of a location's ground, rows startDepth to endDepth: its block type and what
/// MapGenerator places in it (keys, boxes, items, chest templates, stones, hazards and enemies).
/// </summary>
[Serializable]
public class GroundLayer
{
    [Serializable]
    public class BoxTypeEntry
    {
        public BoxTypes type;
        public int count;
    }

    public BlockType type;
    public int startDepth;
    public int endDepth;
    public KeyBehaviour keyGround;
    public KeyBehaviour keyBox;
    public BoxTypeEntry[] boxes = new BoxTypeEntry[0];
    public ItemCountEntry[] items = new ItemCountEntry[0];
    public GenerateTemplate[] chestTemplates;
    public AbstractItem scroll;
    public int crystalsCount;
    public int Thicket;
    public int FailingFloor;
    public int Splitter;
    public int Turret;
    public int Poisoner;
    public int Thorns;
    public int rollBallsCount;
    public int IncellEnemyCount;
    public int ShellEnemyCount;
    public int incellEnemies;
    public int BlocksCount;
    public int StonesCount;
    public int UndestroyableDropStone;
}
