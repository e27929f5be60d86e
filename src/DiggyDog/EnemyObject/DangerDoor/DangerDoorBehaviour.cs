/*
 * A hazard block made of two door halves. On a timer, it slams shut and reopens, damaging anything
 * with a Healthable component that entered its trigger. Every instance registers itself in the
 * static elementList from Start until OnDestroy. The static methods use that list to save doors to
 * the database, find one at a position, or destroy one hit by TNT. Load rebuilds the doors of the
 * current level from stored DBDataDangerDoor records.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;


namespace DiggyDog.EnemyObject.DangerDoor
{
    public class DangerDoorBehaviour : ICanBeInTemplate
    {
        /// <summary>
        /// Registry of live doors that SaveAll, ExistsPosition and TNTDestroy walk.
        /// </summary>
        public static List<DangerDoorBehaviour> elementList = new List<DangerDoorBehaviour>();

        /// <summary>
        /// Colliders inside the trigger with their Healthable, collected between damage ticks.
        /// Duplicate entries of the same collider are skipped.
        /// </summary>
        private Dictionary<Collider2D, Healthable> currentDamagedObjects = new Dictionary<Collider2D, Healthable>();
        /// <summary>
        /// Seconds between the start of each slam cycle, not counting the 0.3-second close and
        /// reopen tweens.
        /// </summary>
        private const float COOLDOWN = 2.6f;
        private const int DAMAGE = 15;

        public DBDataDangerDoor data
        {
            get { return _data; }
            set { _data = value; }
        }

        private DBDataDangerDoor _data;
        public AudioDistanceSource audioSource;
        public AudioDistanceSource audioSourceDistance;
        [SerializeField] private Transform _upDoorTransform;
        [SerializeField] private Transform _downDoorTransform;

        private GuidForObject guidForObject;

        /// <summary>
        /// Looks up the GuidForObject component on first access and caches it for later calls.
        /// </summary>
        public GuidForObject GuidForObject
        {
            get
            {
                if (guidForObject == null)
                    guidForObject = GetComponent<GuidForObject>();
                return guidForObject;
            }
        }

        public Guid ItemGUID
        {
            get { return GuidForObject.ItemGUID; }
        }

        public string ItemGUIDString
        {
            get { return GuidForObject.ItemGUIDString; }
        }

        void Start()
        {
            elementList.Add(this);
            audioSource = GetComponent<AudioDistanceSource>();
        }

        private void OnEnable()
        {
            StartCoroutine(TimerCoroutine());
        }

        private void OnDisable()
        {
        }

        void OnDestroy()
        {
            elementList.Remove(this);
        }

        public static void SaveAll()
        {
            if (elementList.Count <= 0) return;
            elementList.ForEach(x => x.Save());
        }
        /// <summary>
        /// Clears the registry first; each spawned door re-adds itself in its own Start. Any
        /// exception, such as a missing prefab entry, is caught and written to the console instead
        /// of stopping the load.
        /// </summary>
        public static void Load()
        {
            elementList.Clear();
            try
            {
                var prefab = LevelController.currentMainUniLocationData.prefabList.Find(x => x.type == PrefabLibrary.PrefabType.dangerDoor).prefab;
                var lst = Singleton<DBController>.Instance.GetObjects<DBDataDangerDoor>(LevelController.currentLevel);
                foreach (var data in lst)
                {
                    var go = Instantiate<GameObject>(prefab, new Vector3(data.positionX, data.positionY, 0), Quaternion.identity);
                    go.GetComponent<DangerDoorBehaviour>().data = data;
                    go.transform.SetParent(Map.Instance.transform);
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Creates a door with no data record. Its record is built on the first Save.
        /// </summary>
        public static void Generate(int posX, int posY)
        {  
            var prefab = LevelController.currentMainUniLocationData.prefabList
                .Find(x => x.type == PrefabLibrary.PrefabType.dangerDoor).prefab;
            var go = Instantiate<GameObject>(prefab, new Vector3(posX, posY, 0), Quaternion.identity);
            go.transform.SetParent(Map.Instance.transform);
        }

        /// <summary>
        /// Uses Unity's Vector3 ==, which treats positions within a tiny tolerance as equal.
        /// </summary>
        public static bool ExistsPosition(Vector3 position)
        {
            for (int i = 0; i < elementList.Count; i++)
            {
                if (elementList[i].transform.position == position)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Iterates over an array copy, so removals from elementList during the loop do not break
        /// enumeration. Each door is matched by rounding its position to whole cells.
        /// </summary>
        public static void TNTDestroy(Vector2 tntDestroyPosition)
        {
            foreach (var element in elementList.ToArray())
            {
                if (Mathf.RoundToInt(element.transform.position.x) == tntDestroyPosition.x)
                {
                    if (Mathf.RoundToInt(element.transform.position.y) == tntDestroyPosition.y)
                    {
                        element.CorrectDestroy(false);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the map zone at the door's position and queues its record for deletion. With
        /// isSound, it plays the rock-fall clip through the distance source before the object is
        /// destroyed.
        /// </summary>
        public void CorrectDestroy(bool isSound = true)
        {
            MapController.Instance.ExplodeZone(0, transform.position, true, false, null, false, true, true, true);

            Singleton<DBController>.Instance.AddToDeletableList(_data);
            if (isSound)
            {
                audioSource.StartPlay(SoundsController.instance.GetSoundClip(AudioTypes.ROCK_FALL));
                audioSourceDistance.enabled = true;
            }
            Destroy(gameObject);
        }

        /// <summary>
        /// Creates a record on first save, then stores the current world position and adds it to
        /// the database.
        /// </summary>
        public void Save()
        {
            if (_data == null) _data = new DBDataDangerDoor();
            _data.positionX = transform.position.x;
            _data.positionY = transform.position.y;
            Singleton<DBController>.Instance.AddObject(_data, false);
        }

        /// <summary>
        /// Clears the map cell at the spawn point, then instantiates a copy of this object there
        /// under the map.
        /// </summary>
        public override void Spawn(float posX, float posY, List<KeyValuePairSer> spawnParam = null)
        {
            MapController.Instance.ExplodeZone(0, new Vector2(posX, posY), false, false, null, false, false, true, true);
            var prefab =
                LevelController.currentMainUniLocationData.prefabList.Find(
                    x => x.type == PrefabLibrary.PrefabType.dangerDoor).prefab;
            var go = Instantiate(gameObject, new Vector3(posX, posY, 0), Quaternion.identity);
            go.transform.SetParent(Map.Instance.transform);
        }

        #region Timer

        /// <summary>
        /// The random first delay, up to about 0.77 seconds, staggers doors placed together. After
        /// that, each cycle waits COOLDOWN seconds.
        /// </summary>
        System.Collections.IEnumerator TimerCoroutine()
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0, 0.76666665f));
            while (true)
            {
                yield return new WaitForSeconds(COOLDOWN);
                StartAnimate();
            }
        }

        /// <summary>
        /// Hits everyone collected so far, then tweens both halves toward the centre over 0.3
        /// seconds. When the lower half arrives, StopAnimate reopens them.
        /// </summary>
        void StartAnimate()
        {
            Damage();
            _upDoorTransform.DOLocalMoveY(0.177f, 0.3f);
            _downDoorTransform.DOLocalMoveY(-0.195f, 0.3f).OnComplete(StopAnimate);
        }

        /// <summary>
        /// Hits again with whatever entered during the close, then tweens both halves back apart
        /// over 0.3 seconds.
        /// </summary>
        void StopAnimate()
        {
            Damage();
            _upDoorTransform.DOLocalMoveY(0.455f, 0.3f);
            _downDoorTransform.DOLocalMoveY(-0.527f, 0.3f);
        }

        /// <summary>
        /// Records only colliders whose GameObject has a Healthable. Others are ignored.
        /// </summary>
        void OnTriggerEnter2D(Collider2D collider)
        {
            //Start damage
            var healthable = (Healthable)collider.gameObject.GetComponent(typeof(Healthable));
            if (healthable == null) return;
            if (!currentDamagedObjects.ContainsKey(collider))
                currentDamagedObjects.Add(collider, healthable);
        }

        /// <summary>
        /// Deals 15 damage to each recorded object, then empties the set. An object that stays
        /// inside without leaving and re-entering is not hit on later ticks.
        /// </summary>
        void Damage()
        {
            foreach (var entry in currentDamagedObjects)
            {
                currentDamagedObjects[entry.Key].AddHealth(-DAMAGE);
            }
            currentDamagedObjects.Clear();
        }

        /// <summary>
        /// Drops a collider that left before the next tick, so it is not damaged.
        /// </summary>
        void OnTriggerExit2D(Collider2D collider)
        {
            if (currentDamagedObjects.ContainsKey(collider))
                currentDamagedObjects.Remove(collider);
            //Stop damage
        }

        #endregion
    }
}
