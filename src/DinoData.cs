using System;

/// <summary>
/// A dinosaur buried in a location: the ranges its top-left cell is drawn from (x to y of each,
/// upper end excluded), its size in cells, and the parameter id its position is saved under.
/// </summary>
[Serializable]
public class DinoData
{
    public IVector2 positionXRandomBorders;
    public IVector2 positionYRandomBorders;
    public int SaveID;
    public int Width;
    public int Height;
}
