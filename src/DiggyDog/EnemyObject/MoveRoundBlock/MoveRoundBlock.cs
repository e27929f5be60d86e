/*
 * Runs a hazard block that loops around a closed track of unit grid cells, damages Healthable
 * objects it touches, and stores itself through DBController. During level generation,
 * AddGeneratePoint collects cells and AddStartPoint flags start cells. GenerateBufferFlush then
 * calls SearchLine, which walks each group of same-Number cells into an ordered loop, closes and
 * orients it, and spawns a block for each start cell it finds. At runtime FixedUpdate steers the
 * Rigidbody2D toward WayPoints[NextPoint] and advances the indices cell by cell. Save shrinks the
 * loop to its corner points, and LoadData, run by the data setter, expands them back into cells.
 * The static moveRoundBlockList and pointList are shared by every instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
namespace DiggyDog.EnemyObject.MoveRoundBlock
{
  public class MoveRoundBlock : ICanBeInTemplate
  {
    public Transform spikeTransform;
    /// <summary>
    /// Stored record; assigning it through the data property rebuilds WayPoints.
    /// </summary>
    private DBDataRoundMoveBlock _data;
    private GuidForObject guidForObject;
    public GameObject graphicObject;
    public Rigidbody2D rb;
    public float speedMove;
    /// <summary>
    /// Index of the cell the block last snapped to. NextPoint is the cell it heads for and wraps to
    /// 0 after the last index.
    /// </summary>
    public int LastPoint;
    public int NextPoint;
    private int _typeBlock;
    /// <summary>
    /// Track cells one unit apart in travel order; the loop closes from the last cell back to the
    /// first.
    /// </summary>
    public Vector2[] WayPoints;
    public float _damage;
    /// <summary>
    /// Every live block. Start fills it, and OnDestroy, DestroyCor and Load empty it; SaveAll walks
    /// it.
    /// </summary>
    public static List<MoveRoundBlock> moveRoundBlockList = new List<MoveRoundBlock>();
    public static bool isHorizontal = false;
    /// <summary>
    /// Colliders that entered but have not yet taken their single hit.
    /// </summary>
    private Dictionary<Collider2D, Healthable> currentDamagedObjects = new Dictionary<Collider2D, Healthable>();
    /// <summary>
    /// Generation buffer of marked cells; SearchLineRecurs removes each cell it visits.
    /// </summary>
    public static List<MoveRoundBlockData> pointList = new List<MoveRoundBlockData>();
    /// <summary>
    /// Prefab cloned by SearchLine. Each AddGeneratePoint call overwrites it, so the last prefab
    /// given wins.
    /// </summary>
    public static GameObject prefabTemplate = null;
    public DBDataRoundMoveBlock data
    {
      get
      {
        return this._data;
      }
      set
      {
        this._data = value;
        this.LoadData();
      }
    }

    public GuidForObject GuidForObject
    {
      get
      {
        // Looked up once, then cached.
        if (this.guidForObject == null)
          this.guidForObject = this.GetComponent<GuidForObject>();
        return this.guidForObject;
      }
    }

    public System.Guid ItemGUID
    {
      get
      {
        return this.GuidForObject.ItemGUID;
      }
    }

    public string ItemGUIDString
    {
      get
      {
        return this.GuidForObject.ItemGUIDString;
      }
    }

    private Vector2 moveVector
    {
      get
      {
        // Velocity of length speedMove aimed from the current position at the next cell. At (2,1),
        // heading to (3,1) with speedMove 4, it is (4,0).
        if (this.WayPoints.Length == 0)
          return Vector2.zero;
        return (this.WayPoints[this.NextPoint] - (Vector2) this.transform.position).normalized * this.speedMove;
      }
    }

    private void Start()
    {
      MoveRoundBlock.moveRoundBlockList.Add(this);
    }

    private void OnDestroy()
    {
      MoveRoundBlock.moveRoundBlockList.Remove(this);
    }

    public static void SaveAll()
    {
      if (MoveRoundBlock.moveRoundBlockList.Count <= 0)
        return;
      MoveRoundBlock.moveRoundBlockList.ForEach(x => x.Save());
    }

    /// <summary>
    /// Only points whose two neighbours on the closed track (the last point's next is the first)
    /// lie less than 1.8 apart are kept. Neighbours on a straight run are 2 apart, so only corners
    /// and the first point survive. The list is then padded with Vector2.zero up to four entries.
    /// LoadData counts the non-zero entries and rebuilds the straight runs between them.
    /// </summary>
    public void Save()
    {
      if (this._data == null)
        this._data = new DBDataRoundMoveBlock();
      this._data.positionX = this.transform.position.x;
      this._data.positionY = this.transform.position.y;
      this._data.velocityX = this.rb.velocity.x;
      this._data.velocityY = this.rb.velocity.y;
      this._data.TypeBlock = this._typeBlock;
      List<Vector2> corners = new List<Vector2>();
      corners.Add(this.WayPoints[0]);
      for (int index = 1; index < this.WayPoints.Length; ++index)
      {
        // Save needs at least one waypoint. On the run (0,0),(1,0),(2,0),(2,1), the point (1,0)
        // has neighbours 2 apart and is dropped. (2,0) has neighbours (1,0) and (2,1) about 1.41
        // apart and is kept.
        if (Vector2.Distance(this.WayPoints[index - 1], this.WayPoints[(index + 1) % this.WayPoints.Length]) < 1.8f)
          corners.Add(this.WayPoints[index]);
      }
      while (corners.Count < 4)
        corners.Add(Vector2.zero);
      this._data.WayPoints = corners.ToArray();
      Singleton<DBController>.Instance.AddObject<DBDataRoundMoveBlock>(this._data, false);
    }

    public static void Load()
    {
      // Cleared first, since each new block re-registers in its own Start.
      MoveRoundBlock.moveRoundBlockList.Clear();
      try
      {
        // Takes the moveRoundBlock prefab from the current location's prefab list; one instance is
        // made per saved record of the current level.
        GameObject prefab = LevelController.currentMainUniLocationData.prefabList.Find( (PrefabLibrary.PrefabData x) => x.type == PrefabLibrary.PrefabType.moveRoundBlock).prefab;
        List<DBDataRoundMoveBlock> objects = Singleton<DBController>.Instance.GetObjects<DBDataRoundMoveBlock>(LevelController.currentLevel);
        foreach (DBDataRoundMoveBlock roundMoveBlock in objects)
        {
          GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(prefab, new Vector3(roundMoveBlock.positionX, roundMoveBlock.positionY, 0.0f), Quaternion.identity);
          // Assigning data runs LoadData, which snaps the new block onto its first track cell.
          gameObject.GetComponent<MoveRoundBlock>().data = roundMoveBlock;
          gameObject.transform.SetParent(Singleton<Map>.Instance.transform);
        }
      }
      catch (Exception ex)
      {
        // A failure is only written to the console, and records after the failing one are not
        // loaded.
        Console.WriteLine(ex);
      }
    }

    private void LoadData()
    {
      if (this._data == null)
        return;
      this._typeBlock = this._data.TypeBlock;
      List<Vector2> cells = new List<Vector2>();
      // Non-zero entries are the stored corners and the zeros are Save's padding, so the first
      // cornerCount entries are read as corners.
      int cornerCount = 0;
      for (int index = 0; index < this._data.WayPoints.Length; ++index)
      {
        if (this._data.WayPoints[index] != Vector2.zero)
          ++cornerCount;
      }
      // Each corner is joined to the next, and the last to the first, by a straight run of unit
      // cells. A run includes its start and excludes its end, since the end begins the next run.
      // Corners (1,1),(3,1),(3,2),(1,2) give (1,1),(2,1),(3,1),(3,2),(2,2),(1,2).
      for (int corner = 0; corner < cornerCount; ++corner)
      {
        int cornerX = (int) this._data.WayPoints[corner].x;
        int cornerY = (int) this._data.WayPoints[corner].y;
        int nextX;
        int nextY;
        if (corner < cornerCount - 1)
        {
          nextX = (int) this._data.WayPoints[corner + 1].x;
          nextY = (int) this._data.WayPoints[corner + 1].y;
        }
        else
        {
          nextX = (int) this._data.WayPoints[0].x;
          nextY = (int) this._data.WayPoints[0].y;
        }
        // Equal y means a horizontal run that steps x by the sign of the gap. Any other pair is
        // walked vertically along cornerX.
        if (cornerY == nextY)
        {
          int step = (int) Mathf.Sign(nextX - cornerX);
          for (int cellX = cornerX; cellX != nextX; cellX += step)
            cells.Add(new Vector2(cellX, cornerY));
        }
        else
        {
          int step = (int) Mathf.Sign(nextY - cornerY);
          for (int cellY = cornerY; cellY != nextY; cellY += step)
            cells.Add(new Vector2(cornerX, cellY));
        }
      }
      this.WayPoints = cells.ToArray();
      // The block restarts at the first cell heading for the second, whatever position it was
      // instantiated at.
      this.transform.position = this.WayPoints[0];
      this.LastPoint = 0;
      this.NextPoint = 1;
      this.rb.velocity = this.moveVector;
    }

    public void Destroy()
    {
      // Removal happens in DestroyCor at the end of the current frame, not during this call.
      this.StartCoroutine(this.DestroyCor());
    }

    private IEnumerator DestroyCor()
    {
      yield return new WaitForEndOfFrame();
      Singleton<DBController>.Instance.AddToDeletableList(this._data);
      MoveRoundBlock.moveRoundBlockList.Remove(this);
      UnityEngine.Object.Destroy(this.gameObject);
    }

    public void OnEnable()
    {
      // The spikes turn once every 2 seconds at constant speed, and a loop count of -1 repeats
      // without end.
      this.spikeTransform.DORotate(new Vector3(0.0f, 0.0f, 360f), 2f, RotateMode.FastBeyond360).SetEase<Tweener>(Ease.Linear).SetLoops<Tweener>(-1, LoopType.Restart);
    }

    private void FixedUpdate()
    {
      this.Move();
    }

    private void OnDisable()
    {
      // OnEnable starts the spin again.
      this.spikeTransform.DOKill();
    }

    private void CheckChange()
    {
      // No snap happens while the block is within 1 unit of LastPoint. Once it is a cell away, it
      // is placed exactly on NextPoint, so drift never builds up. With 4 cells and NextPoint 3,
      // LastPoint becomes 3 and NextPoint wraps to 0.
      if (this.WayPoints.Length == 0 || (this.WayPoints[this.LastPoint] - (Vector2) this.transform.position).magnitude < 1f)
        return;
      this.transform.position = this.WayPoints[this.NextPoint];
      this.LastPoint = this.NextPoint;
      ++this.NextPoint;
      if (this.NextPoint >= this.WayPoints.Length)
        this.NextPoint = 0;
      this.rb.velocity = this.moveVector;
    }

    private void OnDrawGizmos()
    {
    }

    private void Move()
    {
      this.CheckChange();
      // Velocity is set every physics step, so it keeps pointing at the current NextPoint.
      this.rb.velocity = this.moveVector;
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
      // Objects without a Healthable component are ignored.
      Healthable healthable = (Healthable) collider.gameObject.GetComponent(typeof (Healthable));
      
      if (healthable == null)
        return;
      
      if (!this.currentDamagedObjects.ContainsKey(collider))
        this.currentDamagedObjects.Add(collider, healthable);
      // Hits at once on entry. OnTriggerStay2D then removes the entry, so each contact deals
      // _damage a single time until the collider exits and enters again.
      this.OnTriggerStay2D(collider);
    }

    private void OnTriggerStay2D(Collider2D collider)
    {
      if (!this.currentDamagedObjects.ContainsKey(collider))
        return;
      // With _damage 10 this calls AddHealth(-10).
      this.currentDamagedObjects[collider].AddHealth(-this._damage);
      this.currentDamagedObjects.Remove(collider);
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
      if (!this.currentDamagedObjects.ContainsKey(collider))
        return;
      // Drops an entry whose hit was never applied.
      this.currentDamagedObjects.Remove(collider);
    }

    public override void Spawn(float posX, float posY, List<KeyValuePairSer> spawnParam = null)
    {
      // ExplodeZone runs at the spawn point before a clone of this block's own GameObject is
      // placed there.
      MapController.Instance.ExplodeZone(0, new Vector2(posX, posY), false, false, new Vector3?(), false, false, false, true);
      GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.gameObject, new Vector3(posX, posY, 0.0f), Quaternion.identity);
      gameObject.transform.SetParent(Singleton<Map>.Instance.transform);
      gameObject.SetActive(true);
    }

    public static void ClearGenerateData()
    {
      MoveRoundBlock.pointList.Clear();
    }

    public static void AddGeneratePoint(MoveRoundBlockData moveRoundBlockData, GameObject prefab)
    {
      MoveRoundBlock.prefabTemplate = prefab;
      MoveRoundBlock.pointList.Add(moveRoundBlockData);
    }

    public static void AddStartPoint(Vector2 startPosition, int number)
    {
      // Marks the buffered cell at this position with this Number as a start. LINQ First throws
      // InvalidOperationException when none matches, so the cell must be added first.
      MoveRoundBlock.pointList.First<MoveRoundBlockData>(p => Vector2.Distance(p.Position, startPosition) <= Mathf.Epsilon && p.Number == number).StartPosition = true;
    }

    public static void GenerateBufferFlush()
    {
      MoveRoundBlock.SearchLine();
    }

    public static void SearchLine()
    {
      // Recursion stops when the buffer is empty or holds no start cell. Any leftover cells stay
      // buffered until ClearGenerateData.
      if (MoveRoundBlock.pointList.Count <= 0)
        return;
      List<Vector2> line = new List<Vector2>();
      MoveRoundBlockData blockData = MoveRoundBlock.pointList.FirstOrDefault<MoveRoundBlockData>(p => p.StartPosition == true);
      if (blockData == null)
        return;
      // Walks and removes every cell connected to the start cell with the same Number.
      List<Vector2> list = MoveRoundBlock.SearchLineRecurs(line, blockData);
      // Adjacent cells are 1 apart, so a gap above 1.2 means the walk ended away from the start.
      // The last cell is removed, then a straight run from it toward the first is added, beginning
      // with that same cell. Last (3,2) and first (1,2) yield (3,2),(2,2).
      if (Vector2.Distance(list[0], list[list.Count - 1]) > 1.2f)
      {
        int lastX = (int) list[list.Count - 1].x;
        int lastY = (int) list[list.Count - 1].y;
        int firstX = (int) list[0].x;
        int firstY = (int) list[0].y;
        list.RemoveAt(list.Count - 1);
        if (lastY == firstY)
        {
          int step = (int) Mathf.Sign(firstX - lastX);
          for (int cellX = lastX; cellX != firstX; cellX += step)
            list.Add(new Vector2(cellX, lastY));
        }
        else
        {
          int step = (int) Mathf.Sign(firstY - lastY);
          for (int cellY = lastY; cellY != firstY; cellY += step)
            list.Add(new Vector2(lastX, cellY));
        }
      }
      // Shoelace sum over the closed path, last point back to the first. A negative value means
      // the points run clockwise, so the order is reversed while list[0] stays first. The block
      // therefore always circles counter-clockwise.
      float shoelaceSum = 0.0f;
      for (int index = 0; index < list.Count; ++index)
        shoelaceSum = shoelaceSum + list[index].x * list[(index + 1) % list.Count].y - list[(index + 1) % list.Count].x * list[index].y;
      if (shoelaceSum < 0f)
      {
        List<Vector2> reversed = new List<Vector2>();
        reversed.Add(list[0]);
        for (int index = list.Count - 1; index > 0; --index)
          reversed.Add(list[index]);
        list = reversed;
      }
      // WayPoints is set directly rather than through data, so LoadData is not run and _data stays
      // null until Save creates it. The velocity is first set by Move in FixedUpdate.
      GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(MoveRoundBlock.prefabTemplate);
      gameObject.transform.SetParent(Singleton<Map>.Instance.transform);
      MoveRoundBlock block = gameObject.GetComponent<MoveRoundBlock>();
      gameObject.transform.position = blockData.Position;
      block.transform.position = blockData.Position;
      block.LastPoint = 0;
      block.NextPoint = 1;
      block.WayPoints = list.ToArray();
      // Recurses to build the next loop from the remaining buffered cells.
      MoveRoundBlock.SearchLine();
    }

    /// <summary>
    /// Depth-first walk. It adds the cell and removes it from pointList so it is never visited
    /// twice. It then follows neighbours with the same Number in the order right, left, up, down,
    /// each looked up after the previous branch returns. Recursion depth grows with track length.
    /// </summary>
    public static List<Vector2> SearchLineRecurs(List<Vector2> line, MoveRoundBlockData startPoint)
    {
      line.Add(startPoint.Position);
      MoveRoundBlock.pointList.Remove(startPoint);
      MoveRoundBlockData right = MoveRoundBlock.pointList.FirstOrDefault<MoveRoundBlockData>(el => el.Position == new Vector2(startPoint.Position.x + 1f, startPoint.Position.y) && el.Number == startPoint.Number);
      if (right != null)
        line = MoveRoundBlock.SearchLineRecurs(line, right);
      MoveRoundBlockData left = MoveRoundBlock.pointList.FirstOrDefault<MoveRoundBlockData>(el => el.Position == new Vector2(startPoint.Position.x - 1f, startPoint.Position.y) && el.Number == startPoint.Number);
      if (left != null)
        line = MoveRoundBlock.SearchLineRecurs(line, left);
      MoveRoundBlockData up = MoveRoundBlock.pointList.FirstOrDefault<MoveRoundBlockData>(el => el.Position == new Vector2(startPoint.Position.x, startPoint.Position.y + 1f) && el.Number == startPoint.Number);
      if (up != null)
        line = MoveRoundBlock.SearchLineRecurs(line, up);
      MoveRoundBlockData down = MoveRoundBlock.pointList.FirstOrDefault<MoveRoundBlockData>(el => el.Position == new Vector2(startPoint.Position.x, startPoint.Position.y - 1f) && el.Number == startPoint.Number);
      if (down != null)
        line = MoveRoundBlock.SearchLineRecurs(line, down);
      return line;
    }
  }
}
