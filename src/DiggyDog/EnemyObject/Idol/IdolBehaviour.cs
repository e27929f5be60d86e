using System.Collections.Generic;
using UnityEngine;

namespace DiggyDog.EnemyObject.Idol
{
    /// <summary>
    /// An idol in the ground: a splitter, a poisoner or a turret. Generate places one from the
    /// location's idol prefab.
    /// </summary>
    public class IdolBehaviour : ICanBeInTemplate
    {
        public IdolType type;

        public static void Generate(float posX, float posY, IdolType type)
        {
            GameObject prefab = LevelController.currentMainUniLocationData.prefabList.Find(x => x.type == PrefabLibrary.PrefabType.idol).prefab;
            prefab.GetComponent<IdolBehaviour>().Spawn(posX, posY, new List<KeyValuePairSer> { new KeyValuePairSer { key = "type", value = type.ToString() } });
        }
    }
}
