/*
 * Singleton that spawns doors and door keys from saved level records and tracks spawned doors for
 * saving. It stores which keys were found in PlayerPrefs, per main level. Prefabs are matched by
 * GUID, and a prefab's index in DoorsPrefabs or DoorKeysPrefabs picks its colour from DoorColors,
 * so the three arrays are kept parallel. CheckKey pairs each door with the key at the same index.
 * Load spawns the level's doors and then each key that has a known prefab; Save and NewSave ask
 * every tracked door to save itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DoorsController : Singleton<DoorsController>, ISaveObjectOnPause
{
    private const string DOORS_CONTROLLER_PLAYERPREFS = "doors_controller_";

    public DoorKeyBehaviour[] DoorKeysPrefabs;
    public DoorBehaviour[] DoorsPrefabs;

    public Color32[] DoorColors;

    HashSet<DoorBehaviour> _doors;

    [SerializeField] private Animator _cloudAnimator;
    [SerializeField] private SpriteRenderer _cloudKeyColor;

    public DoorsController()
    {
        // Instance is set in the constructor, before Awake runs.
        Instance = this;
        _doors = new HashSet<DoorBehaviour>();
    }

    public void NewSave()
    {
        Save();
    }

    /// <summary>
    /// x and row y of the map; the record keeps the world place (x, -y), as a layer key's does.
    /// </summary>
    public void SpawnDoorKey(string guid, int x, int y, DBDataKey data)
    {
        FilledBlockController block = Map.Instance.GetBlockController(x, y) as FilledBlockController;
        // First throws if no key prefab has this GUID.
        GameObject prefab = DoorKeysPrefabs.First(e => e.ItemGUIDString == guid).gameObject;
       
        DoorKeyBehaviour doorKeyBehaviour = ItemsController.Instance.SpawnItem(block, prefab) as DoorKeyBehaviour;
        UpdateColorDoorKey(doorKeyBehaviour);
        data.PositionX = x;
        // Stores -y, and Load negates it back; for example, row 12 is saved as -12 and respawned
        // at row 12.
        data.PositionY = -y;
        data.Guid = guid;
        data.level = LevelController.currentLevel;
        DBController.Instance.AddObject(data, false);
    }



    public void SpawnDoor(string guid, int x, int y, bool isClosed, DBDataDoor data = null)
    {
        DoorBehaviour doorPrefab = DoorsPrefabs.First(e => e.ItemGUIDString == guid);
        // SpawnDoor is called on the prefab itself, which instantiates a copy at (x, y).
        DoorBehaviour doorSpawned = doorPrefab.SpawnDoor(x, y , isClosed);
        doorSpawned.data = data;

        UpdateColorDoor(doorSpawned);

        // The HashSet ignores a door that is added twice.
        _doors.Add(doorSpawned);
    }

    public bool CheckKey(string doorGUID)
    {
        int doorKeyIndex = -1;
        // Finds the door prefab's index; the key prefab at that same index opens the door.
        for (int i = 0; i < DoorsPrefabs.Length; i++)
        {
            if (DoorsPrefabs[i].ItemGUIDString == doorGUID)
            {
                doorKeyIndex = i;
                break;
            }
        }

        // The key-found entry is prefix + main level + key GUID, so level 3 and key "k" give
        // "doors_controller_3k". A door GUID with no prefab leaves the index at -1, and the array
        // access throws.
        return PlayerPrefs.HasKey(DOORS_CONTROLLER_PLAYERPREFS + LevelController.currentMainLevel + DoorKeysPrefabs[doorKeyIndex].ItemGUIDString);
    }

    public void FindKey(string keyGUID)
    {
        // Uses the same entry scheme as CheckKey; only the entry's presence is checked, not its
        // value.
        PlayerPrefs.SetInt(DOORS_CONTROLLER_PLAYERPREFS + LevelController.currentMainLevel + keyGUID, 1);
        PlayerPrefs.Save();
        // The key is taken: its record goes, so the level's next build leaves it out.
        foreach (DBDataKey key in DBController.Instance.GetObjects<DBDataKey>(LevelController.currentLevel).Where(k => k.Guid == keyGUID))
            DBController.Instance.AddToDeletableList(key);
    }

    public void UpdateColorDoorKey(DoorKeyBehaviour doorKeyBehaviour)
    {
        // The colour comes from the index of the matching key prefab; with no match the key keeps
        // its colours.
        for (int i = 0; i < DoorKeysPrefabs.Length; i++)
        {
            if (DoorKeysPrefabs[i].ItemGUIDString == doorKeyBehaviour.ItemGUIDString)
            {
                doorKeyBehaviour.Init(DoorColors[i]);
                break;
            }
        }
    }
    public void UpdateColorDoor(DoorBehaviour doorBehaviour)
    {
        for (int i = 0; i < DoorsPrefabs.Length; i++)
        {
            if (DoorsPrefabs[i].ItemGUIDString == doorBehaviour.ItemGUIDString)
            {
                doorBehaviour.Init(DoorColors[i]);
                break;
            }
        }
    }

    public void Load()
    {
        if (DBController.Instance.GetObjectsAny<DBDataDoor>(LevelController.currentLevel))
        {
            foreach (var item in DBController.Instance.GetObjects<DBDataDoor>(LevelController.currentLevel)) {
                SpawnDoor(item.Guid, item.PositionX, item.PositionY, item.IsClosed, item);
            }
        }
        // Keys whose GUID has no prefab are skipped, so the First lookup in SpawnDoorKey finds a
        // match for every key spawned here.
        foreach (DBDataKey key in DBController.Instance.GetObjects<DBDataKey>(LevelController.currentLevel))
            if (DoorKeysPrefabs.Any(k => k.ItemGUIDString == key.Guid))
                SpawnDoorKey(key.Guid, (int)key.PositionX, -(int)key.PositionY, key);

    }

    public void Save()
    {
        foreach (DoorBehaviour door in _doors)
        {
            door.Save();
        }
    }

    public void Remove(DoorBehaviour door)
    {
        _doors.Remove(door);
    }

    public void GetAllKeys()
    {
        // Marks every key as found for the current main level.
        for (int i = 0; i < DoorKeysPrefabs.Length; i++)
        {
            FindKey(DoorKeysPrefabs[i].ItemGUIDString);
        }
    }

    public void ShowDoorCloud(DoorBehaviour doorBehaviour)
    {
        _cloudAnimator.gameObject.SetActive(true);
        _cloudAnimator.Play("CloudAnim");
        _cloudAnimator.transform.parent.gameObject.SetActive(true);
        // The cloud is tinted with the door's colour, found by its prefab index.
        for (int i = 0; i < DoorsPrefabs.Length; i++)
        {
            if (DoorsPrefabs[i].ItemGUIDString == doorBehaviour.ItemGUIDString)
            {
                _cloudKeyColor.color = DoorColors[i];
                break;
            }
        }
    }


    public void HideDoorCloud()
    {
        // The reverse animation plays only while the cloud is visible; the cloud stays active
        // here.
        if (_cloudAnimator.gameObject.activeInHierarchy)
            _cloudAnimator.Play("CloudAnimReverse");
    }

}
