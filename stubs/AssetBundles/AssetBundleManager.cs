// Stand-in for Unity's AssetBundleManager sample (AssetBundles), written from its callers. No asset
// bundles and no scenes ship with the scripts: a scene load finishes at once and adds nothing. The
// manager records what was loaded ("bundle/scene") and which bundles were unloaded, in order.
using System.Collections;
using System.Collections.Generic;

namespace AssetBundles
{
    public static class AssetBundleManager
    {
        public static readonly List<string> LoadedLevels = new List<string>();
        public static readonly List<string> UnloadedBundles = new List<string>();

        public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
        {
            LoadedLevels.Add(assetBundleName + "/" + levelName);
            return new AssetBundleLoadOperation();
        }

        /// <summary>No bundle ships, so the asset is not found.</summary>
        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, System.Type type)
        {
            return new AssetBundleLoadAssetOperation();
        }

        public static void UnloadAssetBundle(string assetBundleName)
        {
            UnloadedBundles.Add(assetBundleName);
        }
    }

    /// <summary>A load a coroutine can yield; this one is already done.</summary>
    public class AssetBundleLoadOperation : IEnumerator
    {
        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return !IsDone();
        }

        public void Reset()
        {
        }

        public bool IsDone()
        {
            return true;
        }
    }

    public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        public T GetAsset<T>() where T : UnityEngine.Object
        {
            return null;
        }
    }
}
