/*
 * Returns the first sprite with the given name, scanning the lists in argument order, or null.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SpriteSearcher
{
	public static Sprite SearchIn(string name, params IList<Sprite>[] arrays)
	{
		foreach (IList<Sprite> array in arrays)
		    for (int i = 0; i < array.Count; i++)
		        if (array[i].name == name)
		            return array[i];
		return null;
	}
}
