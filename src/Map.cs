/// <summary>
/// The map of the current location: its cells by column x and row y (row 0 at the surface, row y
/// at world height -y). The cells and the objects placed in the ground are its children.
/// </summary>
public class Map : Singleton<Map>
{
    public BlockController[,] blocks = new BlockController[0, 0];

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    /// <summary>
    /// The cell at column x, row y; null outside the map.
    /// </summary>
    public BlockController GetBlockController(int x, int y)
    {
        if (x < 0 || y < 0 || x >= blocks.GetLength(0) || y >= blocks.GetLength(1))
            return null;
        return blocks[x, y];
    }
}
