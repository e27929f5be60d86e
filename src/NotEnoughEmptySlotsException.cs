using System;

/// <summary>
/// Thrown when an item has no slot to go to: every free slot is taken and no stack of it has room.
/// </summary>
public class NotEnoughEmptySlotsException : Exception
{
    public NotEnoughEmptySlotsException(string message)
        : base(message)
    {
    }
}
