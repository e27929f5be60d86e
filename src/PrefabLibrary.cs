using System;
using UnityEngine;

/// <summary>
/// The kinds of map objects a location keeps prefabs for (UniLocationData.prefabList).
/// </summary>
public static class PrefabLibrary
{
    public enum PrefabType
    {
        dangerDoor,
        moveRoundBlock,
        thicket,
        idol,
        spikes
    }

    [Serializable]
    public class PrefabData
    {
        public PrefabType type;
        public GameObject prefab;
    }
}
