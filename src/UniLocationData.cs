/*
 * Chooses the location asset for the running game version from version-tagged entries, and caches
 * the first non-null choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class UniLocationData : MonoBehaviour
{
	[SerializeField] public List<PrefabLibrary.PrefabData> prefabList;

	public LocationVersionEntry[] locations;

	public ChestBehaviour[] chests;

	AbstractLocationData _location;

	public Collection[] Collections;

	public LocationItemData[] locationItems;

	public AbstractLocationData location {
		get {
			if (_location != null) {
				return _location;
			}

			int gameVersion = DBController.Instance.GetGameVersion ();
			// Scans in order and stops at the first entry above the game version: entries 100, 200
			// and 300 with game version 250 pick the 200 entry. If the first entry is already
			// above, the getter returns null and caches nothing.
			for (int i = 0; i < locations.Length; i++) {
				if (gameVersion < locations[i].CurrentVesion) {
					break;
				} else {
					_location = locations[i].location;
				}
			}
			return _location;
		}
	}
}

[Serializable]
public class LocationVersionEntry
{
	public AbstractLocationData location;

	public List<PlatformVersionEntry> version;

	public int CurrentVesion {
		get {
			var googlePlayEntry = version.FirstOrDefault (e => e.platform == Platforms.GOOGLE_PLAY);
			// An entry with no GOOGLE_PLAY version reports int.MaxValue, so the scan always stops
			// there.
			if (googlePlayEntry == null) {
				return int.MaxValue;
			}

			return googlePlayEntry.version;
		}
	}
}

[Serializable]
public class PlatformVersionEntry
{
	public Platforms platform;

	public int version;
}
