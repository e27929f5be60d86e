/*
 * Keeps a static registry of live thickets and moves them between the scene and the level's
 * database records. Load clears the registry, reads every DBDataThicket for the current level,
 * instantiates the thicket prefab at each saved position under the Map and attaches the record.
 * Each instance adds itself to the registry in Start and removes itself in OnDestroy. SaveAll
 * writes each position back to its record. CorrectDestroy and TNTDestroy clear the spot, queue the
 * record for deletion and leave a dust animation.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

namespace DiggyDog.EnemyObject.Thicket
{
    public class ThicketBehaviour : ICanBeInTemplate
    {
        private DBDataThicket _data;
        /// <summary>
        /// Shared by all instances. Start fills it, while OnDestroy and Load's Clear empty it, so
        /// it only lists thickets whose Start has already run.
        /// </summary>
        public static List<ThicketBehaviour> elementList = new List<ThicketBehaviour>();
        public DBDataThicket data
        {
            get { return _data; }
            set { _data = value; }
        }
        public GameObject DropDustAnimation;
        public AudioDistanceSource audioSource;
        public AudioDistanceSource audioSourceDistance;
        GuidForObject guidForObject;
        public SpriteRenderer graphicRenderer;
        /// <summary>
        /// The GuidForObject component is looked up on first use and then cached.
        /// </summary>
        public GuidForObject GuidForObject
        {
            get
            {
                if (guidForObject == null)
                {
                    guidForObject = GetComponent<GuidForObject>();
                }
                return guidForObject;
            }
        }
        public Guid ItemGUID { get { return GuidForObject.ItemGUID; } }
        public string ItemGUIDString { get { return GuidForObject.ItemGUIDString; } }

        /// <summary>
        /// audioSource is overwritten with the component found on this object, so any value set in
        /// the inspector is replaced here.
        /// </summary>
        void Start()
        {
            elementList.Add(this);
            graphicRenderer.sprite = MapController.CurrentGraphicPack.Thicket;
            audioSource = GetComponent<AudioDistanceSource>();
        }

        void OnDestroy()
        {
            elementList.Remove(this);
        }

        public static void SaveAll()
        {
            if (ThicketBehaviour.elementList.Count <= 0)
                return;
            ThicketBehaviour.elementList.ForEach(delegate (ThicketBehaviour x)
            {
                x.Save();
            });
        }

        /// <summary>
        /// An exception anywhere in the loop is printed to the console and ends the load, so the
        /// records after it get no thicket. The registry stays cleared until the new instances run
        /// Start.
        /// </summary>
        public static void Load()
        {
            elementList.Clear();
            try
            {
                var thicketPrefab = LevelController.currentMainUniLocationData.prefabList.Find(x => x.type == PrefabLibrary.PrefabType.thicket).prefab;
                List<DBDataThicket> thickets = Singleton<DBController>.Instance.GetObjects<DBDataThicket>(LevelController.currentLevel);
                foreach (var thicket in thickets)
                {
                    var tb = GameObject.Instantiate(thicketPrefab, new Vector3(thicket.positionX, thicket.positionY, 0), Quaternion.identity);
                    // The record is attached so that Save updates this same record instead of
                    // creating a new one.
                    tb.GetComponent<ThicketBehaviour>().data = thicket;
                    tb.transform.SetParent(Singleton<Map>.Instance.transform);
                }
            }catch(Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// The new thicket has no record, so its first Save creates a fresh DBDataThicket for it.
        /// </summary>
        public static void Generate(float posX, float posY)
        {
            var thicketPrefab = LevelController.currentMainUniLocationData.prefabList.Find(x => x.type == PrefabLibrary.PrefabType.thicket).prefab;
            var tb = GameObject.Instantiate(thicketPrefab, new Vector3(posX, posY, 0), Quaternion.identity);
            tb.transform.SetParent(Singleton<Map>.Instance.transform);
        }

        public static bool ExistsPosition(Vector3 position)
        {
            for (int i = 0; i < elementList.Count; i++)
            {
                // This uses Vector3 equality, which in Unity tolerates only tiny differences. A
                // thicket at (3.4, -2.6) does not match (3, -3) here, unlike in TNTDestroy.
                if (elementList[i].transform.position == position)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Positions are rounded before they are compared, e.g. a bush at (3.4, -2.6) matches (3,
        /// -3). The loop runs over a copy, since OnDestroy's Remove may run inside it.
        /// </summary>
        public static void TNTDestroy(Vector2 tntDestroyPosition)
        {
            foreach(var t in elementList.ToArray())
            {
                // A rounded integer is compared with a float, so only whole-number targets can
                // match. A target x of 3.5 never matches.
                if (Mathf.RoundToInt(t.transform.position.x) == tntDestroyPosition.x)
                {
                    if (Mathf.RoundToInt(t.transform.position.y) == tntDestroyPosition.y)
                    {
                        t.CorrectDestroy(false);
                    }
                }
            }
        }

        /// <summary>
        /// TNTDestroy passes false, so TNT removal is silent, while the default call plays the
        /// rock-fall sound.
        /// </summary>
        public void CorrectDestroy(bool isSound = true)
        {

            MapController.Instance.ExplodeZone(0, transform.position, true, false, null, false, true);
            // The record is queued for deletion rather than removed at once.
            Singleton<DBController>.Instance.AddToDeletableList(_data);
            if (isSound)
            {
                audioSource.StartPlay(SoundsController.instance.GetSoundClip(AudioTypes.ROCK_FALL));
                audioSourceDistance.enabled = true;
            }
            GameObject newGO = GameObject.Instantiate(this.DropDustAnimation, base.transform.position, this.DropDustAnimation.transform.rotation);
            // The dust object is toggled off and back on right after it is created.
            newGO.SetActive(false);
            newGO.SetActive(true);
            Destroy(base.gameObject);
        }
        /// <summary>
        /// If no record exists, one is created. The current position is then copied in, and the
        /// record is handed to DBController.AddObject.
        /// </summary>
        public void Save()
        {
            if (_data == null)
            {
                _data = new DBDataThicket();
            }
            _data.positionX = this.transform.position.x;
            _data.positionY = this.transform.position.y;
            Singleton<DBController>.Instance.AddObject(_data);
        }

        /// <summary>
        /// The spot is cleared first. A copy of this object, not of the library prefab, is then
        /// placed at the position under the Map.
        /// </summary>
        public override void Spawn(float posX, float posY, List<KeyValuePairSer> spawnParam = null)
        {
            MapController.Instance.ExplodeZone(0, new Vector2(posX, posY), false, false, null, false, false, true);
            var thicketPrefab = LevelController.currentMainUniLocationData.prefabList.Find(x => x.type == PrefabLibrary.PrefabType.thicket).prefab;
            GameObject tb = GameObject.Instantiate(this.gameObject, new Vector3(posX, posY, 0), Quaternion.identity);
            tb.transform.SetParent(Singleton<Map>.Instance.transform);
        }
    }
}
