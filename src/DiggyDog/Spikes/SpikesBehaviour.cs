using System.Collections.Generic;
using UnityEngine;

namespace DiggyDog.Spikes
{
    /// <summary>
    /// Spikes under a ceiling of ground. Generate places them from the location's spikes prefab,
    /// with the template cell's parameters (null for none).
    /// </summary>
    public class SpikesBehaviour : ICanBeInTemplate
    {
        public SpikesType type;

        public static void Generate(float posX, float posY, List<KeyValuePairSer> spawnParam)
        {
            GameObject prefab = LevelController.currentMainUniLocationData.prefabList.Find(x => x.type == PrefabLibrary.PrefabType.spikes).prefab;
            prefab.GetComponent<SpikesBehaviour>().Spawn(posX, posY, spawnParam);
        }
    }
}
