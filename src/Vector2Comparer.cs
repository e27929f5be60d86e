/*
 * Orders vectors by x, then by y on exact ties; NaN components compare as 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class Vector2Comparer : IComparer<Vector2>
{
	public int Compare(Vector2 x, Vector2 y)
	{
		if (x.x > y.x) return 1;
		if (x.x < y.x) return -1;
		if (x.x == y.x)
		{
			if (x.y > y.y) return 1;
			if (x.y < y.y) return -1;
			return 0;
		}
		return 0;
	}
}
