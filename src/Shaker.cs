using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Partial Fisher-Yates: after the loop, the first min(count, list.Count) slots hold a uniform
/// random selection.
/// </summary>
public static class Shaker
{
	/// <param name="list"> list that is sorting </param>
	/// <param name="count"> "First Count objects in list be shaking" : Math.Min(list.Length, count) </param>
	public static void Shake<T>(IList<T> list, int count = int.MaxValue) where T : Object
	{
		for (int i = 0; i < list.Count && i < count; ++i)
		{
			// Random.Range with ints excludes the upper bound, so j runs from i to Count-1; j == i
			// leaves the item in place.
			int j = Random.Range(i, list.Count);
			T t = list[j];
			list[j] = list[i];
			list[i] = t;
		}
	}
}
