using System.Linq;
using AssetBundles;
using Core;
using UnityEngine;

/// <summary>
/// Starts the comics: ShowComics(n) plays a copy of comic n in the comics window, whose voice
/// lines play through comicsSource; the comics bundle is unloaded when the window closes.
/// </summary>
public class ComicsController : MonoBehaviour
{
    public static ComicsController instance;

    public AudioSource comicsSource;
    public AbstractComics[] comicses = new AbstractComics[0];

    private AbstractComics _currentComics;

    void Awake()
    {
        instance = this;
    }

    public static bool IsComicsActive()
    {
        return Singleton<ComicsBehaviour>.Instance != null && Singleton<ComicsBehaviour>.Instance.isPlaying;
    }

    public void ShowComics(int index)
    {
        AbstractComics comics = comicses.First(c => c.indexInResourcesFolder == index);
        _currentComics = Instantiate(comics);
        Singleton<ComicsBehaviour>.Instance.InitAndShow(_currentComics);
    }

    public void DestroyCurrentComics()
    {
        if (_currentComics == null)
            return;
        Destroy(_currentComics.gameObject);
        _currentComics = null;
    }

    public void UnloadBundle()
    {
        AssetBundleManager.UnloadAssetBundle(AssetLoadingManager.Assets.COMICS.GetString());
    }
}
