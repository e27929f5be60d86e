using System;
using UnityEngine;

/// <summary>
/// The sprites the map's objects take from the current location's art.
/// </summary>
[Serializable]
public class GraphicPack
{
    public Sprite Thicket;
}
