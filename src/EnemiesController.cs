using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The enemies of the map. Shell enemies are made from shellEnemyPrefab; in-cell monsters wait
/// unseen in their ground cells (cellEnemies, by cell); a template's line cells are gathered and
/// LinesBufferFlush puts one line monster on each run of neighbouring cells.
/// </summary>
public class EnemiesController : Singleton<EnemiesController>
{
    public GameObject shellEnemyPrefab;
    public GameObject lineEnemyPrefab;
    public readonly List<DBDataEnemy> enemies = new List<DBDataEnemy>();
    public readonly Dictionary<Vector2, DBDataEnemy> cellEnemies = new Dictionary<Vector2, DBDataEnemy>();
    readonly List<Vector2> lineBuffer = new List<Vector2>();

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    /// <summary>
    /// An enemy of cell (x, y) standing at position; with save its record is written at once.
    /// </summary>
    public void SpawnShellEnemy(Vector2 cell, Vector2 position, EnemyState state, DBDataEnemy data, bool save)
    {
        GameObject enemy = Instantiate(shellEnemyPrefab, position, Quaternion.identity);
        enemy.transform.SetParent(Singleton<Map>.Instance.transform);
        data.PositionX = cell.x;
        data.PositionY = cell.y;
        enemies.Add(data);
        if (save)
            Singleton<DBController>.Instance.AddObject(data);
    }

    public void SetIncellEnemyToBlock(Vector2 cell)
    {
        RegisterMonsterInCell(new DBDataEnemy { Type = EnemiesTypes.INCELLDIACTIVE, PositionX = cell.x, PositionY = cell.y });
    }

    public void RegisterMonsterInCell(DBDataEnemy data)
    {
        cellEnemies[new Vector2(Mathf.RoundToInt(data.PositionX), Mathf.RoundToInt(data.PositionY))] = data;
    }

    public void SaveToBufferLineInfo(Vector2 cell)
    {
        lineBuffer.Add(cell);
    }

    public void LinesBufferFlush()
    {
        while (lineBuffer.Count > 0)
        {
            List<Vector2> line = new List<Vector2> { lineBuffer[0] };
            lineBuffer.RemoveAt(0);
            for (int i = 0; i < line.Count; i++)
            {
                for (int k = lineBuffer.Count - 1; k >= 0; k--)
                {
                    if (Vector2.Distance(lineBuffer[k], line[i]) < 1.1f)
                    {
                        line.Add(lineBuffer[k]);
                        lineBuffer.RemoveAt(k);
                    }
                }
            }
            line.Sort(new Vector2Comparer());
            GameObject enemy = Instantiate(lineEnemyPrefab, line[0], Quaternion.identity);
            enemy.transform.SetParent(Singleton<Map>.Instance.transform);
        }
    }
}
