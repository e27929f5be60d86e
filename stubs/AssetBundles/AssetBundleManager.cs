// Stand-in for Unity's AssetBundleManager sample (AssetBundles), written from its callers. No asset
// bundles and no scenes ship with the scripts: a scene load finishes at once and adds nothing. The
// manager records what was loaded ("bundle/scene") and which bundles were unloaded, in order. An
// asset load finishes at once too: with the asset a test put in Assets ("bundle/asset"), else with
// a blank placeholder (a sprite without pixels, a silent clip) or, for other types, nothing.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AssetBundles
{
    public static class AssetBundleManager
    {
        public static readonly List<string> LoadedLevels = new List<string>();
        public static readonly List<string> UnloadedBundles = new List<string>();
        public static readonly Dictionary<string, UnityEngine.Object> Assets = new Dictionary<string, UnityEngine.Object>();

        public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
        {
            LoadedLevels.Add(assetBundleName + "/" + levelName);
            return new AssetBundleLoadOperation();
        }

        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, System.Type type)
        {
            UnityEngine.Object asset;
            if (!Assets.TryGetValue(assetBundleName + "/" + assetName, out asset))
            {
                if (type == typeof(Sprite))
                    asset = Sprite.Create(null, new Rect(), Vector2.zero, 100f);
                else if (type == typeof(AudioClip))
                    asset = AudioClip.Create(assetName, 0, 1, 44100, false);
                if (asset != null)
                    asset.name = assetName;
            }
            return new AssetBundleLoadAssetOperation { asset = asset };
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
        internal UnityEngine.Object asset;

        public T GetAsset<T>() where T : UnityEngine.Object
        {
            return asset as T;
        }
    }
}
