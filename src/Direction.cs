using System;

/// <summary>
/// The direction the player holds on the screen. Used as bit flags, so a map probe can combine
/// two of them (Right | Down); Undefined means no direction is held.
/// </summary>
[Flags]
public enum Direction
{
    Undefined = 0,
    Right = 1,
    Left = 2,
    Up = 4,
    Down = 8
}
