using UnityEngine;

/// <summary>
/// Places stones in the map. A stone fills its ground cell (ContainType): an admin stone is rock
/// that the cell keeps; any other is a DropStoneBehaviour made from stonePrefab. The stone's
/// record gets its place and kind and is written with the level; Load puts the stones back from
/// their records.
/// </summary>
public class StonesController : Singleton<StonesController>
{
    public DropStoneBehaviour stonePrefab;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    /// <summary>
    /// Does nothing outside the map (block null). isCircle is the stone's shape, which only its
    /// art shows.
    /// </summary>
    public void SpawnStone(FilledBlockController block, bool isCircle, bool isAdmin, bool isFullUndigableAdmin, DBDataStone data, bool unDestroy = false)
    {
        if (block == null)
            return;
        block.ContainType = isAdmin ? ContainObjectType.AdminStone : ContainObjectType.Stone;
        data.PositionX = block.Position.x;
        data.PositionY = block.Position.y;
        data.IsAdmin = isAdmin;
        data.IsFullUndigableAdmin = isFullUndigableAdmin;
        data.IsUnDestroy = unDestroy;
        Singleton<DBController>.Instance.AddObject(data, false);
        if (!isAdmin)
            Spawn(data);
    }

    /// <summary>
    /// A round stone on its own at world cell (x, y), not in a ground cell, drawn with the named
    /// sprite.
    /// </summary>
    public void SpawnCircleStoneFree(int x, int y, DBDataStone data, string sprite, bool unDestroy)
    {
        data.PositionX = x;
        data.PositionY = y;
        data.Circle = true;
        data.Sprite = sprite;
        data.IsUnDestroy = unDestroy;
        Singleton<DBController>.Instance.AddObject(data, false);
        Spawn(data);
    }

    /// <summary>
    /// The level's saved stones, placed as at generation: a stone with a sprite is a free one.
    /// </summary>
    public void Load()
    {
        foreach (DBDataStone data in Singleton<DBController>.Instance.GetObjects<DBDataStone>(LevelController.currentLevel))
        {
            if (string.IsNullOrEmpty(data.Sprite))
                SpawnStone(MapController.getBC(new Vector2(data.PositionX, data.PositionY)) as FilledBlockController, data.Circle, data.IsAdmin, data.IsFullUndigableAdmin, data, data.IsUnDestroy);
            else
                Spawn(data);
        }
    }

    void Spawn(DBDataStone data)
    {
        DropStoneBehaviour stone = Instantiate(stonePrefab, new Vector3(data.PositionX, data.PositionY, 0), Quaternion.identity);
        stone.transform.SetParent(Singleton<Map>.Instance.transform);
        stone.IsUnDestroy = data.IsUnDestroy;
        stone.data = data;
    }
}
