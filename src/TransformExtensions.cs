/*
 * Search walks depth first, checking target before its children in child order, and returns null
 * when no name matches. GetRandomClip can pick any index because the int Range excludes its
 * maximum.
 */
using UnityEngine;

public static class TransformExtensions
{
	public static Transform Search(this Transform target, string name)
	{
		if(target.name == name)
		    return target;
		for (int i = 0; i < target.childCount; ++i)
		{
		    Transform result = Search(target.GetChild(i), name);
		    if (result != null) return result;
		}
		return null;
	}

	public static string GetString(this AssetLoadingManager.Assets asset)
	{
		return asset.ToString().ToLower();
	}

    //get a random audio clip from the given array
    public static AudioClip GetRandomClip(this AudioClip[] clips)
    {
        return clips[Random.Range(0, clips.Length)];
    }
}
