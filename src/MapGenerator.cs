/*
 * Builds a location's block grid row by row and then fills it with content for each ground layer:
 * templates, dinos, stones, boxes, keys, items, crystals, hazards and enemies. Genereate stores
 * the location and yields GenerateMap, which creates the blocks, sets up per-layer bookkeeping and
 * then calls the drawing passes in a fixed order. blockedBlocks is shared across these passes.
 * Templates, BB tiles, dinos and stones add blocks to it, and later random placement removes those
 * blocks from its candidate lists. The per-layer dictionaries hold remaining item and box counts,
 * which GetRandomItemForLayer and GetBoxType use up as they pick. Dispose empties all of it and
 * drops the location.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using DiggyDog.EnemyObject.DangerDoor;
using DiggyDog.EnemyObject.Idol;
using DiggyDog.EnemyObject.MoveRoundBlock;
using DiggyDog.Spikes;
using DiggyDog.EnemyObject.Thicket;

/// <summary>
/// Генератор карты
/// </summary>
public class MapGenerator : System.IDisposable
{
    /// <summary>
    /// Location being generated, set by Genereate. Width, Height, dinos, layers and
    /// sleepAfterGenerate are read from it during placement.
    /// </summary>
    private AbstractLocationData currentLocation;
    /// <summary>
    /// Blocks claimed by template areas, BB tiles, dinos and placed stones. It persists across all
    /// layers of one generation run and is emptied only by Dispose. Most random placement passes
    /// subtract it from their candidate lists so claimed cells are not reused.
    /// </summary>
    private HashSet<FilledBlockController> blockedBlocks = new HashSet<FilledBlockController>();
    /// <summary>
    /// For each layer, a list of new ItemCountEntry objects built from layer.items in GenerateMap.
    /// GetRandomItemForLayer decrements these and removes entries that reach zero, so the list
    /// shrinks as items are drawn.
    /// </summary>
    private Dictionary<GroundLayer, List<ItemCountEntry>> layerItems;
    private Dictionary<GroundLayer, int> usedItems;
    /// <summary>
    /// Each layer starts at 0 in GenerateMap. DrawAllForLayer subtracts these values from the
    /// layer's configured stone and block counts to get how many to place.
    /// </summary>
    private Dictionary<GroundLayer, int> usedStones;
    private Dictionary<GroundLayer, int> usedBlocks;
    private Dictionary<GroundLayer, int> usedChests;
    private Dictionary<GroundLayer, int> usedKeys;
    private Dictionary<GroundLayer, KeyBehaviour> keyForBoxes;
    /// <summary>
    /// For each layer, BoxTypeEntry objects with their own type and count, built from layer.boxes.
    /// GetBoxType consumes them, and their summed count is the number of boxes DrawAllForLayer
    /// places.
    /// </summary>
    private Dictionary<GroundLayer, List<GroundLayer.BoxTypeEntry>> leftBoxesInLayer;
    private GroundLayer[] layers;
    /// <summary>
    /// Stores the location and its layers before anything else, because GenerateMap and the drawing
    /// helpers read both fields. Yielding the GenerateMap enumerator lets Unity's coroutine runner
    /// execute it as a nested coroutine. Nothing is generated unless the returned enumerator is
    /// actually run.
    /// </summary>
    public IEnumerator Genereate(AbstractLocationData location)
    {
        currentLocation = location;
        layers = location.layers;
        yield return GenerateMap();
    }

    /// <summary>
    /// Ну короче да, вот из MapGenerator он вызывается
    /// </summary>
    public void DrawGenerateTemplate(GenerateTemplate template, int x, int y, GroundLayer layer)
    {
        // Both move-block generate buffers are cleared before the scan. Points added by MB and SB
        // cells therefore belong only to this template, and they are flushed together at the end.
        DiggyDog.EnemyObject.MoveBlock.MoveBlock.ClearGenerateData();
        DiggyDog.EnemyObject.MoveRoundBlock.MoveRoundBlock.ClearGenerateData();
        // Walks the template column by column. Cell (i, j) maps to map column x+i and depth row
        // y+j. Map.GetBlockController and the helpers built on it take the positive row, while
        // world-position spawns take -(y+j). Example: a template at x=10, y=4, cell (2,3)
        // addresses block (12,7) but world point (12,-7).
        for (int i = 0; i < template.SizeX; i++)
        {
            for (int j = 0; j < template.SizeY; j++)
            {
                switch (template.GetTileValue(i, j))
                {
                    case GenerateTemplateDesignations.I:
                        var icbit = template.GetTileObject(i,j).prefab;
                        if (icbit != null)
                        { 
                            icbit.Spawn(x + i,-(y + j), template.GetTileObject(i,j).parametrs);
                        }
                        break;
                    // In an additive location every C cell gets the level's additiveChest,
                    // whatever the template defines.
                    case GenerateTemplateDesignations.C:
                        // перехватка для допочаток
                        if (LevelController.currentLevelData.IsAdditiveLocation)
                        {
                            DrawChest(LevelController.currentLevelData.additiveChest, x + i, y + j);
                            break;
                        }
                        // A template without chests places none.
                        if (template.chests.Length == 0)
                        {
                            break;
                        }
                        // Otherwise an "index" parameter is parsed as an int into template.chests;
                        // for example index 1 picks chests[1]. A cell with no parameters uses
                        // chests[0]. A cell that has parameters but no "index" key places no
                        // chest.
                        var kvps = template.GetTileObject(i, j).parametrs;
                        if (kvps != null && kvps.Count > 0)
                        {
                            if (kvps.Any(ser => ser.key == "index"))
                            {
                                var index = int.Parse(kvps.FirstOrDefault(ser => ser.key == "index").value);
                                DrawChest(template.chests[index], x + i, y + j);
                            }
                        }
                        if (kvps == null || kvps.Count == 0)
                        {
                            DrawChest(template.chests[0], x + i, y + j);
                        }
                        break;
                    // The box type is the first parameter's value parsed as an int and cast to
                    // BoxTypes. It is drawn at world y with no key inside, and a cell without
                    // parameters gets no box.
                    case GenerateTemplateDesignations.B:
                        if(template.GetTileObject(i,j).parametrs.Any())
                            DrawBox(x + i, -(j + y), null, (BoxTypes)int.Parse(template.GetTileObject(i, j).parametrs.FirstOrDefault().value));
                        break;
                    // Places the ground key of the layer passed in by the caller, at the cell's
                    // depth row.
                    case GenerateTemplateDesignations.K:
                        DrawKey(GetKeyForLayer(layer), x + i, y + j);
                        break;
                    // DK and DR both require a "guid" parameter, and First throws
                    // InvalidOperationException when it is absent. The door key receives the depth
                    // row, while the door receives the world y.
                    case GenerateTemplateDesignations.DK:
                        Singleton<DoorsController>.Instance.SpawnDoorKey(template.GetTileObject(i,j).parametrs.First(p=>p.key=="guid").value,x+i, y+j, new DBDataKey());
                        break;
                    case GenerateTemplateDesignations.DR:
                        Singleton<DoorsController>.Instance.SpawnDoor(
                            template.GetTileObject(i, j).parametrs.First(p => p.key == "guid").value, x + i,
                            -(y + j),
                            true);
                        break;
                    // The same ExplodeZone call, with 0 as its first argument at the cell's world
                    // position, comes before most free-standing objects below, such as move
                    // blocks, danger doors, idols and thickets.
                    case GenerateTemplateDesignations.E:
                        MapController.Instance.ExplodeZone(0, new Vector2(x + i, -(y + j)),false,false,null,false,false,false,true);
                        break;
                    // The first parameter with value "1" makes this an admin stone. Any other
                    // value, or no parameter at all (FirstOrDefault returns null), gives a plain
                    // square stone.
                    case GenerateTemplateDesignations.Bl:
                        var kvp = template.GetTileObject(i, j).parametrs.FirstOrDefault();
                        if (kvp != null && kvp.value == "1")
                            DrawStone(x + i, y + j, false, true);
                        else
                            DrawStone(x + i, y + j, false);
                        break;

                    // S places a round stone, and US a round stone with the undestroyable flag. AB
                    // and FUAS further down place admin, full-undigable stones, with AB also
                    // undestroyable.
                    case GenerateTemplateDesignations.S:
                        DrawStone(x + i, y + j, true, false);
                        break;
                    case GenerateTemplateDesignations.US:
                        DrawStone(x + i, y + j, true, false, false, true);
                        break;
                    // DrawSquareMoveStone takes world coordinates, so the row is negated here,
                    // unlike the DrawStone calls.
                    case GenerateTemplateDesignations.SMB:
                        MapController.Instance.ExplodeZone(0, new Vector2(x + i, -(y + j)),false,false,null,false,false,false,true);
                        DrawSquareMoveStone(x + i, -(y + j), false, true,true);
                        break;
                    case GenerateTemplateDesignations.DD:
                        MapController.Instance.ExplodeZone(0, new Vector2(x + i, -(y + j)),false,false,null,false,false,false,true);
                        DrawDangerDoor(x + i, -(y + j));
                        break;
                    case GenerateTemplateDesignations.G:
                        break;
                    case GenerateTemplateDesignations.AB:
                        DrawStone(x + i, y + j, false, true, true,true);
                        break;
                    // Line positions are only buffered here. LinesBufferFlush after the loop
                    // processes all L cells of this template together.
                    case GenerateTemplateDesignations.L:
                        // monster line gen
                        MapController.Instance.ExplodeZone(0, new Vector2(x + i, -(y + j)),false,false,null,false,false,false,true);
                        EnemiesController.Instance.SaveToBufferLineInfo(new Vector2(x + i, -(y + j)));
                        break;
                    case GenerateTemplateDesignations.S1: // монстр-циркулярка
                        EnemiesController.Instance.SetIncellEnemyToBlock(new Vector2(x + i, -(y + j)));
                        break;
                    case GenerateTemplateDesignations.S3:
                        var shellPosition = new Vector2(x + i, -(y + j));
                        // The shell spawns asleep, and its second position is 0.444 below the
                        // cell's world point.
                        EnemiesController.Instance.SpawnShellEnemy(shellPosition, shellPosition - new Vector2(0f, .444f), EnemyState.Sleep, new DBDataEnemy { Type = EnemiesTypes.SHELL }, false);
                        break;
                    // The MB point is stored with the cell's prefab object, so an MB cell must
                    // carry a prefab. MoveBlock.GenerateBufferFlush after the loop uses these
                    // points.
                    case GenerateTemplateDesignations.MB:
                        MapController.Instance.ExplodeZone(0, new Vector2(x + i, -(y + j)),false,false,null,false,false,false,true);
                        DiggyDog.EnemyObject.MoveBlock.MoveBlock.AddGeneratePoint(new Vector2(x + i, -(y + j)),
                            template.GetTileObject(i, j).prefab.gameObject);
                        break;

                    case GenerateTemplateDesignations.SB:
                        MapController.Instance.ExplodeZone(0, new Vector2(x + i, -(y + j)),false,false,null,false,false,false,true);
                        // One SB cell can carry both keys. "number" adds a generate point tagged
                        // with that integer, and "start" adds a start point with its integer
                        // value. Any other key is ignored.
                        foreach (var cellParameter in template.GetTileObject(i, j).parametrs)
                        {
                            if (cellParameter.key == "number")
                            {
                                DiggyDog.EnemyObject.MoveRoundBlock.MoveRoundBlock.AddGeneratePoint(
                                    new MoveRoundBlockData
                                    {
                                        Position = new Vector2(x + i, -(y + j)),
                                        Number = int.Parse(cellParameter.value)
                                    },
                                    template.GetTileObject(i, j).prefab.gameObject);
                            }

                            if (cellParameter.key == "start")
                            {
                                DiggyDog.EnemyObject.MoveRoundBlock.MoveRoundBlock.AddStartPoint(
                                    new Vector2(x + i, -(y + j)),
                                    int.Parse(cellParameter.value));
                            }
                        }

                        break;
                    case GenerateTemplateDesignations.U:
                        var ic = template.GetTileObject(i,j).prefab;
                        if (ic != null)
                        { 
                            ic.Spawn(x + i,-(y + j), template.GetTileObject(i,j).parametrs);
                        }
                        break;
                    case GenerateTemplateDesignations.FUAS:
                        DrawStone(x + i, y + j, false, true, true);
                        break;
                    // The block is only reserved here: adding it to blockedBlocks keeps later
                    // random passes from using it. Cells that are not FilledBlockController are
                    // ignored.
                    case GenerateTemplateDesignations.BB:
                        var blc = Singleton<Map>.Instance.GetBlockController(x + i, y + j) as FilledBlockController;
                        if (blc != null)
                        {
                            blockedBlocks.Add(blc);
                        }
                        break;
                    // The cast result is passed on even when it is null, because RB and CR have no
                    // null check, unlike BB and FF.
                    case GenerateTemplateDesignations.RB:
                        var blrb = Singleton<Map>.Instance.GetBlockController(x + i, y + j) as FilledBlockController;
                        Singleton<ItemsController>.Instance.SpawnRollBall(blrb);
                        break;
                    case GenerateTemplateDesignations.CR:
                        var blcr = Singleton<Map>.Instance.GetBlockController(x + i, y + j) as FilledBlockController;
                        Singleton<ItemsController>.Instance.SpawnCrystal(blcr);
                        break;
                    case GenerateTemplateDesignations.FU:
                        MapController.Instance.ExplodeZone(0, new Vector2(x + i, -(y + j)),false,false,null,false,false,false,true);
                        // The first parameter holds the item GUID. The item is spawned under the
                        // GUID read from its AbstractItem component, and nothing spawns if the
                        // item or the component is missing.
                        var fuGuid = template.GetTileObject(i, j).parametrs.FirstOrDefault().value;
                        var loadedItem = Singleton<UseableItemController>.Instance.GetItem(fuGuid);
                        if(loadedItem != null)
                        {
                            var unitem = loadedItem.GetComponent<AbstractItem>();
                            if(unitem != null)
                            {
                                Singleton<ItemsController>.Instance.SpawnFreeUseableItems(unitem.ItemGUID.ToString(),
                                    x + i, -(y + j));
                            }
                                
                        }
                        break;
                    case GenerateTemplateDesignations.LR:
                        MapController.Instance.ExplodeZone(0, new Vector2(x + i, -(y + j)),false,false,null,false,false,false,true);
                        // The lighter's DB record carries the cell's GUID and the LIGHTER type for
                        // the current level.
                        var lrGuid = template.GetTileObject(i, j).parametrs.FirstOrDefault().value;
                        var loadedLighter = Singleton<UseableItemController>.Instance.GetItem(lrGuid);
                        Singleton<UseableItemController>.Instance.CreateLighter(loadedLighter, new Vector2(x + i, -(y + j)), true, new DBDataUseableItem(LevelController.currentLevel)
                        {
                            Guid = lrGuid,
                            Type = UseableItemsTypes.LIGHTER
                        });
                        break;
                    // The three IDL designations differ only in the IdolType passed: splitter,
                    // poisoner or turret.
                    case GenerateTemplateDesignations.IDL1: // spawn spliter idol
                        MapController.Instance.ExplodeZone(0, new Vector2(x + i, -(y + j)),false,false,null,false,false,false,true);
                        IdolBehaviour.Generate(x + i, -(y + j), IdolType.splitter);
                        break;
                    case GenerateTemplateDesignations.IDL2:
                        MapController.Instance.ExplodeZone(0, new Vector2(x + i, -(y + j)),false,false,null,false,false,false,true);
                        IdolBehaviour.Generate(x + i, -(y + j), IdolType.poisoner);
                        break;
                    case GenerateTemplateDesignations.IDL3:
                        MapController.Instance.ExplodeZone(0, new Vector2(x + i, -(y + j)),false,false,null,false,false,false,true);
                        IdolBehaviour.Generate(x + i, -(y + j), IdolType.turret);
                        break;
                    case GenerateTemplateDesignations.SPS:
                        // Here spikes are generated with the cell's parameters before the
                        // ExplodeZone call, the reverse of the order used for the other hazards.
                        Debug.Log("spike: " + (x + i) + ", " + -(y + j) + ", " + template.GetTileObject(i, j).parametrs.Count);
                        SpikesBehaviour.Generate(x + i, -(y + j), template.GetTileObject(i, j).parametrs);
                        MapController.Instance.ExplodeZone(0, new Vector2(x + i, -(y + j)),false,false,null,false,false,false,true);
                        break;
                    case GenerateTemplateDesignations.TH:
                        MapController.Instance.ExplodeZone(0, new Vector2(x + i, -(y + j)),false,false,null,false,false,false,true);
                        ThicketBehaviour.Generate(x + i, -(y + j));
                        break;
                    // The cell's filled block is flagged so its floor falls; non-filled cells are
                    // ignored.
                    case GenerateTemplateDesignations.FF:
                        var blff = Singleton<Map>.Instance.GetBlockController(x + i, y + j) as FilledBlockController;
                        if (blff != null)
                        {
                            blff.IsFloorFall = true;
                        }
                        break;

                    // Any designation without a case, including new enum values, throws. Cells
                    // already drawn stay placed, and the final buffer flushes do not run.
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }
            }
        }
        // Flushing happens once, after every cell, so buffered enemy lines and move-block points
        // see the whole template.
        EnemiesController.Instance.LinesBufferFlush();
        DiggyDog.EnemyObject.MoveBlock.MoveBlock.GenerateBufferFlush();
        DiggyDog.EnemyObject.MoveRoundBlock.MoveRoundBlock.GenerateBufferFlush();
    }

    private KeyBehaviour GetKeyForLayer(GroundLayer layer)
    {
        return layer.keyGround;
    }

    /// <summary>
    /// y is a depth row, used to look up the block. The block is cast with as, so a non-filled cell
    /// arrives as null. The DB record repeats the circle, undigable and undestroy flags so the
    /// stone is stored with the same settings it was spawned with.
    /// </summary>
    public void DrawStone(int x, int y, bool isCircle, bool isAdmin = false, bool IsFullUndigableAdmin = false, bool unDestroy = false)
    {
        Singleton<StonesController>.Instance.SpawnStone(Singleton<Map>.Instance.GetBlockController(x, y) as FilledBlockController, isCircle, isAdmin, IsFullUndigableAdmin, new DBDataStone()
        {
            Circle = isCircle,
            level = LevelController.currentLevel,
            IsFullUndigableAdmin = IsFullUndigableAdmin,
            IsUnDestroy = unDestroy
        }, unDestroy);
    }

    public void DrawSquareMoveStone(int x, int y, bool isAdmin = false, bool IsFullUndigableAdmin = false, bool unDestroy = false)
    {
        // x and y are world coordinates. The stone is always stored as a circle with the
        // "MoveBlock" sprite.
        Singleton<StonesController>.Instance.SpawnCircleStoneFree(x,y,new DBDataStone(){Circle = true,Sprite = "MoveBlock",level = LevelController.currentLevel,  IsFullUndigableAdmin = IsFullUndigableAdmin,IsUnDestroy = unDestroy},"MoveBlock",true);
    }

    private void DrawDangerDoor(int x, int y)
    {
        // Only forwards to DangerDoorBehaviour.Generate, with world coordinates.
        DangerDoorBehaviour.Generate(x,y);
    }
    

    /// <summary>
    /// Отрисовка камней
    /// </summary>
    private void DrawStone(FilledBlockController block, bool isCircle, bool unDestroy = false)
    {
        // Here isCircle true means a square block (BlocksCount), so the stone is spawned and
        // recorded as !isCircle; the public overload passes its isCircle as it is.
        Singleton<StonesController>.Instance.SpawnStone(block, !isCircle, false, false, new DBDataStone()
        {
            Circle = !isCircle,
            level = LevelController.currentLevel
        }, unDestroy);
    }

    /// <summary>
    /// Отрисовка ключа
    /// </summary>
    private void DrawKey(KeyBehaviour key, int x, int y)
    {
        // y is a depth row: the key is spawned at world -y, and the block is looked up at y. The
        // explicit cast throws InvalidCastException if that cell is not a FilledBlockController.
        Singleton<BoxesAndChestsController>.Instance.SpawnKey(key.ItemGUIDString, x, -y, (FilledBlockController) Singleton<Map>.Instance.GetBlockController(x, y), new DBDataKey());
    }

    /// <summary>
    /// Отрисовка предметов
    /// </summary>
    public void DrawItem(LocationItemData item, FilledBlockController block)
    {
        // Besides spawning the item, its GUID is recorded with the block's position through
        // ItemsController.Keep.
        Singleton<ItemsController>.Instance.SpawnItem(block, item.gameObject);
        ItemsController.Keep(item.ItemGUIDString, block.Position);
    }

    /// <summary>
    /// Отрисовка сундука
    /// </summary>
    public void DrawChest(ChestBehaviour chest, int x, int y)
    {
        // y is a depth row, cast explicitly as in DrawKey. The box record is keyed by the chest's
        // GUID.
        Singleton<BoxesAndChestsController>.Instance.SpawnChest((FilledBlockController) Singleton<Map>.Instance.GetBlockController(x, y), chest, new DBDataBox{ Guid = chest.ItemGUIDString }, true);
    }

    /// <summary>
    /// Отрисовка ящиков
    /// </summary>
    public void DrawBox(int x, int y, string keyInside, BoxTypes type)
    {
        // x and y are world coordinates, as used by callers passing block.Position. The box is
        // recorded as being in the ground.
        Singleton<BoxesAndChestsController>.Instance.SpawnBox(x, y, keyInside, new DBDataBox { type = type,inGround = true});
    }

    /// <summary>
    /// Отрисовка предметов на слое
    /// </summary>
    private void DrawAllItemForLayer(GroundLayer layer)
    {
        // The number of random items is the sum of all remaining counts. For example, entries with
        // counts 2 and 3 give 5 items.
        int itemsCounts = 0;
        for(int i = 0; i < layerItems[layer].Count; i++)
        {
            itemsCounts += layerItems[layer][i].count;
        }
        // Candidates run from startDepth to endDepth, starting at 1 when the layer starts at 0.
        // Blocked blocks are dropped only when the game version reported is at least 2127.
        var blocksForItem = Singleton<ItemsController>.Instance.GetSpawnAbleBlocks(layer.startDepth == 0 ? 1 : layer.startDepth, layer.endDepth);
        if (Singleton<DBController>.Instance.GetGameVersion() >= 2127)
        {
            blocksForItem.RemoveAll(controller => blockedBlocks.Contains(controller));
        }

        // One index j runs through the candidate list across all categories, so each block is used
        // once. Each loop bound is that category's count plus the current j. Example: 5 items, 2
        // crystals and 1 thicket use blocks 0-4, then 5-6, then 7.
        int j = 0;
        for (; j < itemsCounts; j++)
        {
            var block = blocksForItem[j];
            // Each item kind is drawn at random and consumed from layerItems.
            var entry = GetRandomItemForLayer(layer, true);
            DrawItem(entry.item, block);
        }
        itemsCounts = layer.crystalsCount + j;
        for (; j < itemsCounts; j++)
        {
            var block = blocksForItem[j];
            Singleton<ItemsController>.Instance.SpawnCrystal(block);
        }

        itemsCounts = layer.Thicket + j;
        for (; j < itemsCounts; j++)
        {
            var block = blocksForItem[j];
            MapController.Instance.ExplodeZone(0, new Vector2(block.Position.x, block.Position.y),false,false,null,false,false,false,true);
            ThicketBehaviour.Generate(block.Position.x, block.Position.y);
        }

        itemsCounts = layer.FailingFloor + j;
        for (; j < itemsCounts; j++)
        {
            // Only this category checks bounds. When candidates run out it returns from the whole
            // method, so the remaining categories, the shells and the sleep flag are all skipped.
            if (j >= blocksForItem.Count)
            {
                return;
            }
            var block = blocksForItem[j];
            block.IsFloorFall = true;
        }

        itemsCounts = layer.Splitter + j;

        for (; j < itemsCounts; j++)
        {
            var block = blocksForItem[j];
            MapController.Instance.ExplodeZone(0, new Vector2(block.Position.x, block.Position.y),false,false,null,false,false,false,true);
            IdolBehaviour.Generate(block.Position.x, block.Position.y, IdolType.splitter);
        }
        itemsCounts = layer.Turret + j;
        for (; j < itemsCounts; j++)
        {
            var block = blocksForItem[j];
            MapController.Instance.ExplodeZone(0,new Vector2(block.Position.x, block.Position.y),false,false,null,false,false,false,true);
            IdolBehaviour.Generate(block.Position.x, block.Position.y, IdolType.turret);
        }
        itemsCounts = layer.Poisoner + j;
        for (; j < itemsCounts; j++)
        {
            var block = blocksForItem[j];
            MapController.Instance.ExplodeZone(0,new Vector2(block.Position.x, block.Position.y),false,false,null,false,false,false,true);
            IdolBehaviour.Generate(block.Position.x, block.Position.y, IdolType.poisoner);
        }
        // Spikes go only where the block one unit above in world space is not empty. Otherwise the
        // index is still used up with nothing placed.
        itemsCounts = layer.Thorns + j;
        for (; j < itemsCounts; j++)
        {
            var block = blocksForItem[j];
            var upBlock = MapController.getBC((Vector2)(block.transform.position + (Vector3.up)));
            if (!upBlock.IsEmpty)
            {
                MapController.Instance.ExplodeZone(0,new Vector2(block.Position.x, block.Position.y),false,false,null,false,false,false,true);
                SpikesBehaviour.Generate(block.Position.x, block.Position.y, null);
            }
        }

        itemsCounts = layer.rollBallsCount + j;
        for (; j < itemsCounts; j++)
        {
            var block = blocksForItem[j];
            Singleton<ItemsController>.Instance.SpawnRollBall(block);
        }
        itemsCounts = layer.IncellEnemyCount + j;
        for (; j < itemsCounts; j++)
        {
            var block = blocksForItem[j];
            EnemiesController.Instance.RegisterMonsterInCell(new DBDataEnemy { Type = EnemiesTypes.INCELLDIACTIVE, PositionX = block.Position.x, PositionY = block.Position.y });
        }
        ///////////////////////////////////
        // remove blocked blocks
        // setting admin block
        blocksForItem = Singleton<ItemsController>.Instance.GetSpawnAbleBlocks(layer.startDepth == 0 ? 3 : layer.startDepth, layer.endDepth);
        // Shell candidates come from a separate query that starts at depth 3 for a layer starting
        // at 0. Blocked blocks are removed, and the list is consumed from its front.
        var blocksForEnemyWihtoutBlocked = Singleton<ItemsController>.Instance.GetSpawnAbleBlocksWithAdminOnBottom(layer.startDepth == 0 ? 3 : layer.startDepth, layer.endDepth).ToList();
        blocksForEnemyWihtoutBlocked.RemoveAll(controller => blockedBlocks.Contains(controller));
        itemsCounts = layer.ShellEnemyCount;
        for (j = 0; j < itemsCounts; j++)
        {
            if (!blocksForEnemyWihtoutBlocked.Any())
            {
                break;
            }
            var block = blocksForEnemyWihtoutBlocked[0];
            blocksForEnemyWihtoutBlocked.Remove(block);
            if (!MapController.Instance.CanSetEnemy(block))
            {
                // A block that cannot take an enemy is skipped; the j-- keeps the attempt from
                // counting toward ShellEnemyCount, so another block is tried.
                j--;
            continue;
            }
            // The block one row below in world space is taken off the candidate list, so no later
            // shell can use it. If the cast throws, the block is skipped and, unlike the
            // CanSetEnemy case, the attempt still counts toward ShellEnemyCount.
            FilledBlockController fblc = null;
            try
            {
                fblc = (FilledBlockController)MapController.getBC((int) block.Position.x, (int) block.Position.y - 1, false);
                if (blocksForEnemyWihtoutBlocked.Contains(fblc))
                {
                    blocksForEnemyWihtoutBlocked.Remove(fblc);
                }
            }
            catch (System.Exception)
            {
                continue;
            }
            var shellPosition = block.Position;
            EnemiesController.Instance.SpawnShellEnemy(shellPosition, shellPosition - new Vector2(0f, .444f), EnemyState.Sleep, new DBDataEnemy {Type = EnemiesTypes.SHELL},false);
            // When the shell's own block holds neither a stone nor an admin stone, an admin stone
            // is spawned in the block below it (fblc).
            if (block.ContainType != ContainObjectType.AdminStone && block.ContainType != ContainObjectType.Stone)
            {
                Singleton<StonesController>.Instance.SpawnStone(fblc, false, true, false, new DBDataStone
                {
                    Circle = false,
                    IsAdmin = true,
                    level = LevelController.currentLevel
                });
            }
        }
        // This is set on every layer pass, whenever the location asks for the dog to sleep after
        // generation.
        if (currentLocation.sleepAfterGenerate)
        {
            SleepController.SleepDogAfterLoad = true;
        }
    }

    /// <summary>
    /// Отрисовка всего на слое
    /// </summary>
    private void DrawAllForLayer(GroundLayer layer, bool keyInsideBox)
    {
        // Candidates span the layer's depth, starting at 1 when the layer starts at 0. The ground
        // key takes the first one before blocked blocks are removed. Its world y is negated to
        // give DrawKey a depth row.
        var blocksForItem = Singleton<ItemsController>.Instance.GetSpawnAbleBlocks(layer.startDepth == 0 ? 1 : layer.startDepth, layer.endDepth, 1f);

        int j = 0;
        int count = 0;
        if (layer.keyGround != null)
        {
            var block = blocksForItem[j++];
            DrawKey(layer.keyGround, (int)block.Position.x, -(int)block.Position.y);
        }

        blocksForItem.RemoveAll(controller => blockedBlocks.Contains(controller));

        // rest blocks
        if ((layer.BlocksCount - usedBlocks[layer]) > 0)
            for (int c = (layer.BlocksCount - usedBlocks[layer]) + j; j < c; j++)
            {
                // The private overload with true draws square stones, BlocksCount minus usedBlocks
                // of them. Example: BlocksCount 3, usedBlocks 0, j 1 gives c = 4, so candidates
                // 1-3 are used.
                DrawStone(blocksForItem[j],true);
            }
        // One index is skipped here, so the scroll or first round stone starts one past the last
        // square stone.
        j++;

        //scroll
        if (layer.scroll != null && !LevelController.currentLevelData.IsAdditiveLocation && !LevelController.ISTutorialStarted())
        {
            // The scroll is placed only outside additive locations and only while the tutorial has
            // not started.
            Singleton<ItemsController>.Instance.SpawnUseableItemsInBlock(layer.scroll, blocksForItem[j++]);
        }

        blocksForItem.RemoveAll(controller => blockedBlocks.Contains(controller));
        // Blocks with world y below -88 are dropped. The next filter drops blocks whose cell one
        // row below is missing or not diggable. cacheBlock is only scratch space for that lambda.
        blocksForItem.RemoveAll(controller => controller.Position.y < -88);
        
        BlockController cacheBlock = null;
        blocksForItem.RemoveAll(controller =>
        {
            cacheBlock = MapController.getBC((int) controller.Position.x, (int) controller.Position.y - 1, false);
            return cacheBlock == null || !cacheBlock.IsDigable;
        });
        // With no candidates left, the method returns early and no round stones or boxes are
        // placed for this layer.
        if (!blocksForItem.Any())
        {
            return;
        }
        ///////////
        //stones
        //////////
        count = (layer.StonesCount - usedStones[layer]) + j;
        int totalStaffCount = 0;
        // Round stones continue from the current j. Each stone's block and the block beneath it
        // are added to blockedBlocks, so the box pass below avoids both the stone and its landing
        // cell.
        for (; j < count; j++)
        {
            totalStaffCount++;
            DrawStone(blocksForItem[j], false);
            blockedBlocks.Add(blocksForItem[j]);
            blockedBlocks.Add(MapController.getBC((int)blocksForItem[j].Position.x, (int)blocksForItem[j].Position.y - 1, false) as FilledBlockController);
            FilledBlockController fblc = null;
            fblc = MapController.getBC(blocksForItem[j].Position + Vector2.down) as FilledBlockController;
            if (fblc != null)
            {
                blockedBlocks.Add(fblc);
            }
            if (!blocksForItem.Any())
            {
                break;
            }
        }

        // The undestroyable count also subtracts usedStones. Any exception from one placement,
        // such as running past the list, is caught and logged, and the loop goes on.
        count = (layer.UndestroyableDropStone - usedStones[layer]) + j;
        for (; j < count; j++)
        {
            totalStaffCount++;
            try
            {
            DrawStone(blocksForItem[j],false,true);
            blockedBlocks.Add(blocksForItem[j]);
            FilledBlockController fblc = null;
            fblc = MapController.getBC(blocksForItem[j].Position + Vector2.down) as FilledBlockController;
            if (fblc != null)
            {
                blockedBlocks.Add(fblc);
            }
            }
            catch
            {
               Debug.Log("!");
            }
            if (!blocksForItem.Any())
            {
                break;
            }
        }
        ////////////
        // Boxes
        ////////////
        j = 0;
        // Boxes restart at index 0 on a new candidate query that excludes blocks with admin below
        // and all blocked blocks, including the stones just placed. Their number is the sum of the
        // remaining box counts. Example: entries 2 and 1 give boxes at candidates 0-2.
        count = leftBoxesInLayer[layer].Sum(boxes => boxes.count);
        blocksForItem = Singleton<ItemsController>.Instance.GetSpawnAbleBlocksWithoutAdminOnBottom(layer.startDepth == 0 ? 1 : layer.startDepth, layer.endDepth, 1);
        blocksForItem.RemoveAll(controller => blockedBlocks.Contains(controller));
        if (keyInsideBox)
        {
            // Random.Range with int bounds excludes its maximum, so number is in [0, count). For
            // example, count 3 picks box 0, 1 or 2 to hold the layer's keyBox GUID, and every box
            // type comes from GetBoxType.
            int number = Random.Range(j, count);
            for (; j < count; j++)
            {
                DrawBox((int) blocksForItem[j].Position.x, (int) blocksForItem[j].Position.y,
                    j == number ? layer.keyBox.ItemGUIDString : null, GetBoxType(layer));
            }
        }
        else
        {
            for (; j < count; j++)
            {
                DrawBox((int) blocksForItem[j].Position.x, (int) blocksForItem[j].Position.y, null, GetBoxType(layer));
            }
        }
    }

    private void DrawChestsAndKeys(GroundLayer layer)
    {
        // Chest templates are drawn in array order. Each one can block blocks that later templates
        // and passes will skip.
        if (layer.chestTemplates != null && layer.chestTemplates.Length > 0)
        {
            for (int i = 0; i < layer.chestTemplates.Length; i++)
            {
                DrawTemplate(layer, layer.chestTemplates[i]);
            }
        }
    }
    /// <summary>
    /// Отрисовка темплейтов
    /// </summary>
    private void DrawTemplate(GroundLayer layer, GenerateTemplate template)
    {
        if(template == null)
            return;
        // The row comes from the template's stored coordinate, except that a layer starting at
        // depth 85 uses row 78.
        int baseEndY = (int) template.notRandomPosCpprds.y;
        if (layer.startDepth == 85)
        {
            baseEndY = 78;
        }
        int randomX = 0, randomY = 0;
        // For a random position only x is randomised; the row stays baseEndY. With Width 60 and
        // SizeX 5, a left template gets Range(3, 13), that is x 3-12, and a right one gets
        // Range(42, 52), that is x 42-51.
        if (!template.notRandomPos)
        {
            List<GroundLayer> usingLayers = new List<GroundLayer>();
            // blocked and used layers of templates
            if (template.blockedLayers)
            {
                
                for (int i = baseEndY; i < baseEndY + template.SizeY; i++)
                {
                    var blockLayer = layers[i/5];
                    if (!usingLayers.Contains(blockLayer))
                    {
                        usingLayers.Add(blockLayer);
                    }
                }
            }
            // randomization  positions
            
            randomX = Random.Range(template.isLeftTemplate ? 3 : currentLocation.Width / 2 + 1 + 11,
                template.isLeftTemplate ? currentLocation.Width / 2 - template.SizeX - 1 - 11 : currentLocation.Width - template.SizeX - 3);

            DrawGenerateTemplate(template, randomX, baseEndY, layer);
        }
        else
        {
            // A fixed-position template takes both x and y from notRandomPosCpprds, which replaces
            // the depth-85 override.
            randomX = (int) template.notRandomPosCpprds.x;
            baseEndY = (int) template.notRandomPosCpprds.y;
            List<GroundLayer > usingLayers = new List<GroundLayer>();
            // blocked and used layers of templates
            if (template.blockedLayers)
            {
                
                for (int i = baseEndY; i < baseEndY + template.SizeY; i++)
                {
                    GroundLayer groundLayerCache = null;
                    for (int j = 0; j < currentLocation.layers.Length; j++)
                    {
                        if (i <= currentLocation.layers[j].endDepth && i >= currentLocation.layers[j].startDepth)
                        {
                            groundLayerCache = currentLocation.layers[j];
                            break;
                        }
                    }
                    if (!usingLayers.Contains(groundLayerCache))
                    {
                        usingLayers.Add(groundLayerCache);
                    }
                }
            }
            DrawGenerateTemplate(template, randomX, baseEndY, layer);
        }
        // set templateBlocked blocks
        if (template.blockedLayers)
        {
            // Every filled block of the rectangle the template covers, at the same x and depth
            // rows used for drawing, joins blockedBlocks.
            for (int x = randomX; x < randomX + template.SizeX; x++)
            {
                for (int y = baseEndY; y < baseEndY + template.SizeY; y++)
                {
                    var controller = Singleton<Map>.Instance.GetBlockController(x, y) as FilledBlockController;
                    if (controller != null)
                    {
                        blockedBlocks.Add(controller);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Получить путем рандома из "контента" слоя конечный предмет
    /// </summary>
    public ItemCountEntry GetRandomItemForLayer(GroundLayer layer, bool inGround)
    {
        // The pick is uniform over entry kinds, not weighted by their counts. An entry whose count
        // drops to 0 is removed but still returned. An empty list makes Random.Range(0, 0) return
        // 0, and items[0] then throws ArgumentOutOfRangeException.
        List<ItemCountEntry> items = layerItems[layer];
        var index = Random.Range(0, items.Count);
        var entry = items[index];
        entry.count--;
        if (entry.count <= 0)
        {
            layerItems[layer].RemoveAt(index);
        }
        return entry;
    }

    /// <summary>
    /// Разместить дину и заблокировать ее блоки
    /// </summary>
    private void GenerateDino(int index, DinoData data)
    {
        // The start is random within the data's x and y borders, with the maximum excluded. It is
        // saved to the database as an IVector2 and passed to MapController. Then every filled
        // block in the Width by Height rectangle from that start is blocked.
        IVector2 positionStart = new IVector2(UnityEngine.Random.Range(data.positionXRandomBorders.x, data.positionXRandomBorders.y), UnityEngine.Random.Range(data.positionYRandomBorders.x, data.positionYRandomBorders.y));
        DBParametrData dataBase = new DBParametrData(data.SaveID, LevelController.currentLevel);
        dataBase.SetObjectContinedObject(positionStart, typeof(IVector2).ToString());
        MapController.Instance.SetDinoPosition(index, positionStart, dataBase);
        Singleton<DBController>.Instance.AddObject(dataBase, false);

        FilledBlockController block = null;
        for (int x = positionStart.x; x < positionStart.x + data.Width; x++)
        {
            for (int y = positionStart.y; y < positionStart.y + data.Height; y++)
            {
                block = Singleton<Map>.Instance.GetBlockController(x, y) as FilledBlockController;
                if (block != null)
                { 
                    blockedBlocks.Add(block);
                }
            }
        }
    }

    /// <summary>
    /// Генерация карты >_<
    /// </summary>
    private IEnumerator GenerateMap()
    {
        // cache fullLocationData
        var fullLocationInfo = currentLocation as LocationData;
        // The layers must be ordered by depth and contiguous. The layer switches when row j
        // reaches the previous layer's endDepth + 1. For example, layer 0 with endDepth 9 covers
        // rows 0-9, and row 10 moves to layer 1.
        int currentLayer = 0;
        var groundLayer = layers[currentLayer];
        var currentType = groundLayer.type;
        int nextLayerWill = layers[0].endDepth + 1;
        for (int j = 0; j < currentLocation.Height; j++)
        {
            if (j == nextLayerWill)
            {
                currentLayer++;
                groundLayer = layers[currentLayer];
                currentType = groundLayer.type;
                nextLayerWill = groundLayer.endDepth + 1;
            }
            for (int i = 0; i < currentLocation.Width; i++)
            {
                MapController.Instance.InitFilledBlockController(i, j, groundLayer.type);
            }
           // Yielding after each row spreads block creation over frames.
           yield return null;
        }
        // One extra row at index Height is created with the last layer's type.
        for (int i = 0; i < currentLocation.Width; i++)
        {
            MapController.Instance.InitFilledBlockController(i, currentLocation.Height, groundLayer.type);
        }

        List<GroundLayer> layersList = layers.ToList();

        // All dictionaries are rebuilt for each run. Every layer gets zero counters and its own
        // new box entries, so consuming counts later leaves layer.boxes unchanged.
        usedItems = new Dictionary<GroundLayer, int>();
        usedStones = new Dictionary<GroundLayer, int>();
        usedBlocks = new Dictionary<GroundLayer, int>();
        usedKeys = new Dictionary<GroundLayer, int>();
        usedChests = new Dictionary<GroundLayer, int>();
        keyForBoxes = new Dictionary<GroundLayer, KeyBehaviour>();
        layerItems = new Dictionary<GroundLayer, List<ItemCountEntry>>();
        leftBoxesInLayer = new Dictionary<GroundLayer, List<GroundLayer.BoxTypeEntry>>();
        layersList.ForEach(layer =>
        {
            layerItems.Add(layer, new List<ItemCountEntry>()); // инициализация
            usedItems.Add(layer, 0);
            usedStones.Add(layer, 0);
            usedBlocks.Add(layer, 0);
            usedKeys.Add(layer, 0);
            usedChests.Add(layer, 0);

            leftBoxesInLayer.Add(layer, new List<GroundLayer.BoxTypeEntry>()); // инициализация

            for (int i = 0; i < layer.boxes.Length; i++)
            {
                leftBoxesInLayer[layer].Add(new GroundLayer.BoxTypeEntry()
                {
                    type = layer.boxes[i].type, 
                    count = layer.boxes[i].count
                });
            }
        });
        // loadingProgress climbs through 51, 53, 60, 70 and 80 as the stages finish, with a yield
        // between most of them.
        MapController.Instance.loadingProgress = 51;
        yield return null;
        layersList.ForEach(layer => layer.items.ToList().ForEach(entry =>
        {
            layerItems[layer].Add(new ItemCountEntry(entry));
        }));
        MapController.Instance.loadingProgress = 53;
        // A pre-created location's single template is drawn against the first layer, either at its
        // stored coordinates or at the origin.
        if (currentLocation is PreCreatedLocationData)
        {
            if ((currentLocation as PreCreatedLocationData).template.notRandomPos)
            {
                var templatePosition = (currentLocation as PreCreatedLocationData).template.notRandomPosCpprds;
                DrawGenerateTemplate((currentLocation as PreCreatedLocationData).template, (int) templatePosition.x, (int) templatePosition.y,
                    currentLocation.layers[0]);
            }
            else
            {
            DrawGenerateTemplate((currentLocation as PreCreatedLocationData).template, 0, 0, currentLocation.layers[0]);
            }
        }
        List<int> boxIndexes = new List<int>();
        for (int i = 0; i < layersList.Count; i++)
        {
            boxIndexes.Add(i);
        }
        List<GroundLayer> layersWithKeys = new List<GroundLayer>();
        layersList.ForEach(layer =>
            {
                if (layer.keyBox != null)
                {
                    int index = Random.Range(0,boxIndexes.Count);
                    layersWithKeys.Add(layers[boxIndexes[index]]);
                    boxIndexes.RemoveAt(index);
                }
            });
        MapController.Instance.loadingProgress = 60;
        yield return null;
        // Building stones and empty cells apply only to a full LocationData. Both use row 0 and
        // skip any column outside 0..Width-1.
        if (fullLocationInfo != null)
        {
            //generate building stones
            if (fullLocationInfo.bgData.buildingsStonesArray != null)
            {
                for (int i = 0; i < fullLocationInfo.bgData.buildingsStonesArray.Length; i++)
                {
                    int position = fullLocationInfo.bgData.buildingsStonesArray[i];
                    if (position < 0 || position >= currentLocation.Width)
                    {
                        continue;
                    }
                    // Admin stones in row 0, one per listed column.
                    DrawStone(position, 0, false, true);
                }
            }
            // generate empty cells
            if (fullLocationInfo.bgData.emptyCellsArray != null)
            {
                for (int i = 0; i < fullLocationInfo.bgData.emptyCellsArray.Length; i++)
                {
                    int position = fullLocationInfo.bgData.emptyCellsArray[i];
                    if (position < 0 || position >= currentLocation.Width)
                    {
                        continue;
                    }
                    MapController.Instance.ExplodeZone(0, new Vector2(position, 0),false,false,null,false,false,false,true);
                }
            }

        }
        // The order sets what each pass can claim: chest templates and dinos fill blockedBlocks
        // first, then stones and boxes, then pre-created items, then random items and hazards, and
        // incell enemies come last.
        for (int i = 0; i < layersList.Count; i++)
        {
            DrawChestsAndKeys(layersList[i]);
            yield return null;
        }
        for (int i = 0; i < currentLocation.dinos.Length; i++)
        {
            GenerateDino(i,currentLocation.dinos[i]);
        }

        layersList.ForEach(layer =>
        {
            bool containsKeyBox = layer.keyBox != null;
            DrawAllForLayer(layer, containsKeyBox);
        });

        if (currentLocation is PreCreatedLocationData)
        {
            var preCreatedLocation = currentLocation as PreCreatedLocationData;
            // Uses blocks from row 1 to Height - 1 of the whole map, one block for each copy.
            var blocks = Singleton<ItemsController>.Instance.GetSpawnAbleBlocks(1, currentLocation.Height - 1, 1f);
            // One running index is shared across all pre-created entries, so each copy of each
            // item gets the next block.
            int blockIndex = 0;
            if (preCreatedLocation.items != null)
                for (int i = 0; i < preCreatedLocation.items.Length; i++)
                {
                    for (int c = 0; c < preCreatedLocation.items[i].count; c++)
                    {
                        DrawItem(preCreatedLocation.items[i].item,blocks[blockIndex++]);
                    }
                }
        }
        for (int i = 0; i < layersList.Count; i++)
        {
            DrawAllItemForLayer(layersList[i]);
            yield return null;
        }
        
        MapController.Instance.loadingProgress = 70;
        yield return null;
        foreach (var layer in layersList)
        {
            // Incell enemies take the first incellEnemies candidates of the layer. This list is
            // not filtered by blockedBlocks.
            var blocks = Singleton<ItemsController>.Instance.GetSpawnAbleBlocks(layer.startDepth, layer.endDepth, 1f);
            for (int i = 0; i < layer.incellEnemies; i++)
            {
                // register циркулярки
                EnemiesController.Instance.SetIncellEnemyToBlock(blocks[i].Position);
            }
            yield return null;
        }
        MapController.Instance.loadingProgress = 80;

    }

    public BoxTypes GetBoxType(GroundLayer layer)
    {
        // The pick is uniform among the remaining box types. The count is decremented and the type
        // is removed at zero. An empty list throws ArgumentOutOfRangeException.
        var list = leftBoxesInLayer[layer];
        int index = Random.Range(0, list.Count);

        var leftBox = list[index];
        leftBox.count--;
        if (leftBox.count <= 0)
        {
            list.Remove(leftBox);
        }

        return leftBox.type;
    }


    public void Dispose()
    {
        // After clearing, the generator holds no per-run state, and Genereate must be run again
        // before the Draw helpers that read these dictionaries are used.
        layerItems.Clear();
        usedItems.Clear();
        usedStones.Clear();
        usedBlocks.Clear();
        usedKeys.Clear();
        usedChests.Clear();
        keyForBoxes.Clear();
        leftBoxesInLayer.Clear();
        blockedBlocks.Clear();
        blockedBlocks.Clear();
        layers = null;
        currentLocation = null;
    }
}
