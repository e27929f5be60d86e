using System;

/// <summary>
/// A whole-number map position, saved as JSON inside a DBParametrData.
/// </summary>
[Serializable]
public struct IVector2
{
    public int x;
    public int y;

    public IVector2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
}
