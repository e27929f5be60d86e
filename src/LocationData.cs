using System;

/// <summary>
/// A location generated from its ground layers, with building stones and empty cells on row 0.
/// </summary>
[Serializable]
public class LocationData : AbstractLocationData
{
}
