using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DiggyDog.EnemyObject.DangerDoor;
using DiggyDog.EnemyObject.MoveRoundBlock;
using DiggyDog.EnemyObject.Thicket;
using UnityEngine;

/// <summary>
/// Builds and changes the map of the current location. LevelController runs BuildMap while the
/// location loads: it makes the cells, lets MapGenerator fill them and puts up the boundary walls;
/// loadingProgress tells how far it is. getBC looks cells up by world position (x, -row).
/// </summary>
public class MapController : Singleton<MapController>
{
    public static int MAP_WIDTH;
    public static int MAP_HEIGTH;

    public GraphicPack graphicPack = new GraphicPack();
    public int loadingProgress;
    /// <summary>
    /// The top-left cell of each dinosaur of the location, by its index.
    /// </summary>
    public readonly Dictionary<int, IVector2> dinoPositions = new Dictionary<int, IVector2>();

    public static GraphicPack CurrentGraphicPack
    {
        get { return Instance.graphicPack; }
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    /// <summary>
    /// Clears the old map and builds the location's: Width by Height + 1 ground cells. A level is
    /// generated once: MapGenerator fills it over several frames, and once its objects have
    /// started the level is saved and marked generated. Later its emptied cells are emptied again in
    /// fresh ground, and its saved stones, keys, boxes, doors, items and hazards are loaded into it.
    /// Then the walls go up if the scene has them.
    /// </summary>
    public IEnumerator BuildMap(AbstractLocationData location)
    {
        Map map = Singleton<Map>.Instance;
        loadingProgress = 0;
        for (int i = map.transform.childCount - 1; i >= 0; i--)
            Destroy(map.transform.GetChild(i).gameObject);
        dinoPositions.Clear();
        MAP_WIDTH = location.Width;
        MAP_HEIGTH = location.Height;
        map.blocks = new BlockController[location.Width, location.Height + 1];
        DBController db = Singleton<DBController>.Instance;
        if (db.GetParamData((int)ParametrID.MAP_GENERATED, LevelController.currentLevel) == null)
        {
            MapGenerator generator = new MapGenerator();
            yield return generator.Genereate(location);
            generator.Dispose();
            yield return null;
            SaveLevel();
            db.AddObject(new DBParametrData((int)ParametrID.MAP_GENERATED, LevelController.currentLevel) { BoolValue = true });
        }
        else
        {
            GroundLayer last = location.layers[location.layers.Length - 1];
            for (int y = 0; y <= location.Height; y++)
                for (int x = 0; x < location.Width; x++)
                    InitFilledBlockController(x, y, (location.layers.FirstOrDefault(l => y >= l.startDepth && y <= l.endDepth) ?? last).type);
            foreach (DBDataUBlock cell in db.GetObjects<DBDataUBlock>(LevelController.currentLevel))
                getBC(cell.PositionX, cell.PositionY).IsEmpty = true;
            if (Singleton<StonesController>.Instance != null)
                Singleton<StonesController>.Instance.Load();
            if (Singleton<BoxesAndChestsController>.Instance != null)
                Singleton<BoxesAndChestsController>.Instance.Load();
            if (Singleton<DoorsController>.Instance != null)
                Singleton<DoorsController>.Instance.Load();
            if (Singleton<ItemsController>.Instance != null)
                Singleton<ItemsController>.Instance.Load(location);
            if (db.GetObjectsAny<DBDataDangerDoor>(LevelController.currentLevel))
                DangerDoorBehaviour.Load();
            if (db.GetObjectsAny<DBDataRoundMoveBlock>(LevelController.currentLevel))
                MoveRoundBlock.Load();
            if (db.GetObjectsAny<DBDataThicket>(LevelController.currentLevel))
                ThicketBehaviour.Load();
        }
        if (Singleton<AdminWallController>.Instance != null)
            Singleton<AdminWallController>.Instance.SpawnWalls();
        loadingProgress = 100;
    }

    /// <summary>
    /// Writes the level's doors and hazards; also when the game is paused.
    /// </summary>
    public void SaveLevel()
    {
        if (Singleton<DoorsController>.Instance != null)
            Singleton<DoorsController>.Instance.NewSave();
        DangerDoorBehaviour.SaveAll();
        MoveRoundBlock.SaveAll();
        ThicketBehaviour.SaveAll();
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
            SaveLevel();
    }

    public void InitFilledBlockController(int x, int y, BlockType type)
    {
        GameObject go = new GameObject("Block " + x + " " + y);
        go.transform.SetParent(Singleton<Map>.Instance.transform);
        go.transform.position = new Vector3(x, -y, 0);
        FilledBlockController block = go.AddComponent<FilledBlockController>();
        block.Type = type;
        Singleton<Map>.Instance.blocks[x, y] = block;
    }

    /// <summary>
    /// Empties the cells within radius of the world position (radius 0: that cell only); what
    /// they hold stays. A cell it empties is cleared on the mini-map and kept in a cell record, for
    /// the level's later builds. The flags choose the blast's effects in play (sound, shake,
    /// dust...), which nothing here shows.
    /// </summary>
    public void ExplodeZone(int radius, Vector2 position, bool playSound, bool shake, Vector3? effectPosition, bool flash, bool dust, bool debris = false, bool quiet = false)
    {
        int cx = Mathf.RoundToInt(position.x);
        int cy = Mathf.RoundToInt(position.y);
        for (int x = cx - radius; x <= cx + radius; x++)
        {
            for (int y = cy - radius; y <= cy + radius; y++)
            {
                BlockController block = getBC(x, y);
                if (block != null && !block.IsEmpty && (x - cx) * (x - cx) + (y - cy) * (y - cy) <= radius * radius)
                {
                    block.IsEmpty = true;
                    if (MiniMapManager.Instance != null)
                        MiniMapManager.Instance.SetEmptyBlock(x, -y);
                    Singleton<DBController>.Instance.AddObject(new DBDataUBlock(LevelController.currentLevel) { PositionX = x, PositionY = y }, false);
                }
            }
        }
    }

    /// <summary>
    /// An enemy can be set in a ground cell that is not dug and holds nothing.
    /// </summary>
    public bool CanSetEnemy(FilledBlockController block)
    {
        return block != null && !block.IsEmpty && block.ContainType == ContainObjectType.None;
    }

    /// <summary>
    /// Keeps where a dinosaur lies; the caller saves data, the record of that position.
    /// </summary>
    public void SetDinoPosition(int index, IVector2 position, DBParametrData data)
    {
        dinoPositions[index] = position;
    }

    public static BlockController getBC(Vector2 position)
    {
        return getBC(Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.y));
    }

    /// <summary>
    /// The cell at world position (x, y), that is row -y; null outside the map, and for a dug
    /// cell when includeEmpty is false.
    /// </summary>
    public static BlockController getBC(int x, int y, bool includeEmpty = true)
    {
        BlockController block = Singleton<Map>.Instance.GetBlockController(x, -y);
        if (block != null && !includeEmpty && block.IsEmpty)
            return null;
        return block;
    }
}
