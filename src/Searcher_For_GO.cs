/*
 * Finds a GameObject in a list by comparing the Guid on each object's GuidForObject with a wanted
 * Guid. PrefabSearcher scans the list on every call and returns the first match. ExPrefabSearcher
 * builds a Guid-to-object map the first time it sees a list instance and answers later calls for
 * that same instance from the map. String overloads parse the Guid and delegate; a failure returns
 * null, logged except in PrefabSearcher's GameObject overload. Cast is a plain as-cast extension
 * on object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ObjectExtenison  
{
	/// <summary>
	/// Gives null when o is null or not a T, instead of throwing.
	/// </summary>
	public static T Cast<T>(this object o) where T : class
	{   
		return o as T;
	}
}

public static class PrefabSearcher
{
	/// <summary>
	/// Any exception, from parsing or from the search, gives null without logging.
	/// </summary>
	public static GameObject Search(IEnumerable<GameObject> list, string guid)
	{
		try
		{
			Guid g = new Guid(guid);
			return Search(list, g);
		}
		catch (Exception)
		{
			return null;
		}
	}

	/// <summary>
	/// Objects without GuidForObject are skipped; when several match, enumeration order decides
	/// which one is returned.
	/// </summary>
	public static GameObject Search(IEnumerable<GameObject> list, Guid guid)
	{
		foreach (var item in list)
		{
			if (IfGuidEquality(item, guid))
			{
				return item;
			}
		}
		return null;
	}

	public static GameObject Search(IEnumerable<Component> list, string guid)
	{
		try
		{
			Guid g = new Guid(guid);
			return Search<Component>(list, g);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			return null;
		}
	}

	public static GameObject Search<T>(IEnumerable<T> list, string guid)
		where T : Component
	{
		try
		{
			Guid g = new Guid(guid);
			return Search(list, g);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			return null;
		}
	}

	public static GameObject Search<T>(IEnumerable<T> list, Guid guid)
		where T : Component
	{
		foreach (var item in list)
			if (IfGuidEquality(item, guid))
				return item.gameObject;
		return null;
	}

	private static bool IfGuidEquality(GameObject go, Guid g)
	{
		GuidForObject guid_o = go.GetComponent<GuidForObject>();
		// Unity's bool conversion is false for a missing or destroyed component, and ItemGUID
		// parses ItemGUIDString again while its cached value is empty.
		return guid_o && guid_o.ItemGUID == g;
	}

	private static bool IfGuidEquality(Component co, Guid g)
	{
		return IfGuidEquality(co.gameObject, g);
	}
}

[Obsolete("Expremental, hash for lists")]
public static class ExPrefabSearcher
{
	/// <summary>
	/// Keys are weak so that cached lists can still be collected. Because a WeakReference compares
	/// by identity, lookups scan the entries and compare Target with the list by reference.
	/// </summary>
	private static Dictionary<WeakReference, SortedDictionary<Guid, GameObject>> hash =
		new Dictionary<WeakReference, SortedDictionary<Guid, GameObject>>();

	/// <summary>
	/// Returns on the first live cached entry that matches the list, null when the guid is not in
	/// that entry.
	/// </summary>
	private static GameObject SearchInHash(IEnumerable<Component> list, Guid guid)
	{
		// first of all - collect references to collected lists
		List<WeakReference> dead = new List<WeakReference>(hash.Count);
		// Dead entries are removed only when no live entry matches, because a match returns at
		// once.
		foreach (var hashmember in hash)
		{
			// if hash alive
			if (hashmember.Key.IsAlive)
			{
				// if hash contain our list
				if (hashmember.Key.Target == list)
				{
					//  return member in hash
					return hashmember.Value.ContainsKey(guid) ? hashmember.Value[guid] : null;
				}
			}
			// else - remove it
			else
				dead.Add(hashmember.Key);
		}

		// remove collected
		foreach (var w in dead)
			hash.Remove(w);

		// make hash
		WeakReference key = new WeakReference(list);
		// Changes made to a list after it is cached are not seen. A second object with the same
		// Guid makes Add throw before the map is stored, so the next call builds the map again.
		SortedDictionary<Guid, GameObject> hashDict
			= new SortedDictionary<Guid, GameObject>();
		GameObject ret = null;
		foreach (var item in list)
		{
			GuidForObject guid_o = item.GetComponent<GuidForObject>();
			if (guid_o)
			{
				hashDict.Add(guid_o.ItemGUID, item.gameObject);
				// The answer for this call is taken while building: the first match in list order.
				if (!ret && guid_o.ItemGUID == guid)
					ret = item.gameObject;
			}
			else
				Debug.Log("Cannot hash, no GUID on object " + item.name);
		}
		// add in hash
		hash.Add(key, hashDict);
		// and finally - return
		return ret;
	}

	/// <summary>
	/// Works like the Component overload, but stores the objects themselves.
	/// </summary>
	private static GameObject SearchInHash(IEnumerable<GameObject> list, Guid guid)
	{
		// first of all - collect references to collected lists
		List<WeakReference> dead = new List<WeakReference>(hash.Count);
		foreach (var hashmember in hash)
		{
			// if hash alive
			if (hashmember.Key.IsAlive)
			{
				// if hash contain our list
				if (hashmember.Key.Target == list)
				{
					//  return member in hash
					return hashmember.Value.ContainsKey(guid) ? hashmember.Value[guid] : null;
				}
			}
			// else - remove it
			else
				dead.Add(hashmember.Key);
		}

		// remove collected
		foreach (var w in dead)
			hash.Remove(w);

		// make hash
		WeakReference key = new WeakReference(list);
		SortedDictionary<Guid, GameObject> hashDict
			= new SortedDictionary<Guid, GameObject>();
		GameObject ret = null;
		foreach (var item in list)
		{
			GuidForObject guid_o = item.GetComponent<GuidForObject>();
			if (guid_o)
			{
				hashDict.Add(guid_o.ItemGUID, item);
				if (!ret && guid_o.ItemGUID == guid)
					ret = item;
			}
			else
				Debug.Log("Cannot hash, no GUID on object " + item.name);
		}
		// add in hash
		hash.Add(key, hashDict);
		// and finally - return
		return ret;
	}


	public static GameObject Search(IEnumerable<GameObject> list, string guid)
	{
		try
		{
			Guid g = new Guid(guid);
			return Search(list, g);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			return null;
		}
	}

	/// <summary>
	/// Each call goes through the cache, and the first call for a list costs a full pass.
	/// </summary>
	public static GameObject Search(IEnumerable<GameObject> list, Guid guid)
	{
		return SearchInHash(list, guid);
	}

	public static GameObject Search(IEnumerable<Component> list, string guid)
	{
		try
		{
			Guid g = new Guid(guid);
			return Search(list, g);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			return null;
		}
	}

	public static GameObject Search(IEnumerable<Component> list, Guid guid)
	{
		return SearchInHash(list, guid);
	}
}
