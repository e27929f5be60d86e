using System;
using System.Collections.Generic;

/// <summary>
/// A location's data: its size in cells, its ground layers, its dinosaurs and surface. Width
/// columns by Height rows; the map has one row more, at the bottom. LocationData is generated
/// from the layers, PreCreatedLocationData from a template.
/// </summary>
[Serializable]
public abstract class AbstractLocationData
{
    public int Width;
    public int Height;
    public int DownStonesHeight;
    public GroundLayer[] layers;
    public DinoData[] dinos = new DinoData[0];
    public bool sleepAfterGenerate;
    public bool IsAdditiveLocation;
    public ChestBehaviour additiveChest;
    public List<ItemBehaviour> partsPrefabs = new List<ItemBehaviour>();
    public LocationBgData bgData = new LocationBgData();
}
