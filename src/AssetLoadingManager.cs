using System;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;
using UnityEngine;

/// <summary>
/// Loads assets from the game's asset bundles, one operation after another in the order they
/// were asked for, and hands each to its callback (null if the bundle lacks it). OnFinish is told
/// how a load ended.
/// </summary>
public class AssetLoadingManager : Singleton<AssetLoadingManager>
{
    public static Action<bool, ApplicationEvents.FinishFailReasons> OnFinish;

    public enum Assets
    {
        COMICS,
        LOCATION0,
        LOCATION1
    }

    /// <summary>
    /// An asset named in a bundle.
    /// </summary>
    [Serializable]
    public class AssetBundleAssetEntry
    {
        public Assets assetbundle;
        public string assetName;
    }

    readonly Queue<IEnumerator> _operations = new Queue<IEnumerator>();
    bool _running;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public static void EnqueueOpertion<T>(string bundle, string asset, Action<T> onLoaded) where T : UnityEngine.Object
    {
        Instance._operations.Enqueue(Load(bundle, asset, onLoaded));
        if (!Instance._running)
            Instance.StartCoroutine(Instance.Run());
    }

    IEnumerator Run()
    {
        _running = true;
        while (_operations.Count > 0)
            yield return _operations.Dequeue();
        _running = false;
    }

    static IEnumerator Load<T>(string bundle, string asset, Action<T> onLoaded) where T : UnityEngine.Object
    {
        AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(bundle, asset, typeof(T));
        yield return operation;
        T loaded = operation.GetAsset<T>();
        if (loaded == null)
            Debug.LogError("Can't load " + asset + " from " + bundle);
        onLoaded(loaded);
    }
}
