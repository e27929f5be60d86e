/*
 * Plays a comic as a sequence of timed panels inside a full-screen UI window. InitAndShow starts
 * the ShowingComics coroutine. It fades in a black background, then loads each entry's sprite and
 * voice clip asynchronously, places the sprite in a pooled Image, fades and scales it in, and
 * waits for the voice line to finish. Unless an entry is marked to add to the previous one, the
 * earlier panels fade out and go back to the pool first. While the window is enabled,
 * Time.timeScale is zero, so every fade runs on unscaled time. Finishing or force-closing records
 * the comic as seen in PlayerPrefs and may chain into another comic.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core;
using DorlenexFunctions;
using SmartLocalization;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.UI;

public class ComicsBehaviour : Singleton<ComicsBehaviour>, IWindow
{
    public float fadeSpeed;
    public Image bgImage;
    public Animation skipButton;
    public LocalizedText subText;
    public Transform noTrashParent;
    private Sprite[] images;
    private AudioClip[] clips;
    /// <summary>
    /// Panels of the comic being shown, taken from the AbstractComics passed to InitAndShow and
    /// walked in order by ShowingComics.
    /// </summary>
    private ComicsEntry[] entries;
    private Image currentImage;
    /// <summary>
    /// Images currently on screen for the running page. HideShowedFrame fades them out, and
    /// ClearActiveImages returns them to the pool.
    /// </summary>
    List<Image> showdFrames = new List<Image>();
    private int currentEntry;
    public bool isPlaying;
    private AbstractComics currentComics;
    /// <summary>
    /// When set, finishing a comic turns on the portal effect. OnDisable resets it to false after
    /// every showing.
    /// </summary>
    public static bool checkPortal;
    protected Color minAlpha = new Color(1, 1, 1, 0);
    protected Color maxAlpha = new Color(1, 1, 1, 1);
    /// <summary>
    /// Pool of inactive Image objects reused for panels. GetImage takes from it and
    /// ClearActiveImages refills it.
    /// </summary>
    public List<Image> diactiveImages = new List<Image>();

    private Sprite nextSprite;
    private AudioClip nextAudio;
    private bool nextSpriteReady;
    private bool nextAudioReady;

    private bool closing = false;

    /// <summary>
    /// True only when both the sprite and the audio of the next entry have arrived. Assigning any
    /// value, even true, clears both flags.
    /// </summary>
    private bool nextFrameReady
    {
        get { return nextAudioReady && nextSpriteReady; }
        set
        {
            nextAudioReady = false;
            nextSpriteReady = false;
        }
    }

    public ComicsBehaviour()
    {
        Instance = this;
    }

    /// <summary>
    /// Ignored while a comic is already playing, so a second call cannot start a parallel coroutine
    /// over shared state.
    /// </summary>
    public void InitAndShow(AbstractComics comics)
    {
        if (isPlaying) return;
        entries = comics.entries;
        currentComics = comics;
        gameObject.SetActive(true);
        SoundsController.instance.EnableComicsSnapshot(true);
        StartCoroutine(ShowingComics());
    }

    /// <summary>
    /// Places the loaded sprite into a pooled Image and hands the loaded clip to the shared comics
    /// audio source. It must run only after nextFrameReady is true, because it reads nextSprite
    /// directly.
    /// </summary>
    private void InitEntry(ComicsEntry entry)
    {
        currentImage = GetImage();
        currentImage.rectTransform.anchorMin = entry.spriteAnchorMin;
        currentImage.rectTransform.anchorMax = entry.spriteAnchorMax;
        currentImage.rectTransform.anchoredPosition = entry.spritePosition;
        // Uses the larger of the two scale factors, so the sprite covers the target box while
        // keeping its aspect ratio. For a 400x400 sprite and a 800x600 target, t = max(2, 1.5) =
        // 2, giving an 800x800 image.
        float t = Mathf.Max(entry.spriteSize.x / nextSprite.rect.width,
           entry.spriteSize.y / nextSprite.rect.height);
        currentImage.rectTransform.sizeDelta = new Vector2(nextSprite.rect.width, nextSprite.rect.height) * t;
        currentImage.sprite = nextSprite;
        nextSprite = null;
        showdFrames.Add(currentImage);
        subText.SetKey(entry.subtitles);

        ComicsController.instance.comicsSource.clip = nextAudio;
        // Mutes the voice for Japanese or Korean, but the clip still plays, so ShowFrame's wait on
        // isPlaying keeps the same timing.
        ComicsController.instance.comicsSource.volume = LanguageManager.Instance.IsJapanOrKoreanLanguage() ? 0 : 1;
    }

    /// <summary>
    /// Clears both ready flags, then queues loads for the current entry's sprite and voice clip.
    /// The callbacks set each flag independently, so they may arrive in either order.
    /// </summary>
    private void PrepareNextEntry()
    {
        nextFrameReady = false;
        AssetLoadingManager.EnqueueOpertion<Sprite>(AssetLoadingManager.Assets.COMICS.GetString(),
            string.Format("{0}_{1}", currentComics.indexInResourcesFolder, entries[currentEntry].spriteIndex),
            OnNextSpriteLoaded);
        AssetLoadingManager.EnqueueOpertion<AudioClip>(AssetLoadingManager.Assets.COMICS.GetString(),
            string.Format("Phrase_{0}{1}", currentComics.indexInResourcesFolder, entries[currentEntry].voiceSoundIndex),
            OnNextAudioLoaded);
    }

    private void OnNextSpriteLoaded(Sprite sprite)
    {
        nextSpriteReady = true;
        nextSprite = sprite;
    }

    private void OnNextAudioLoaded(AudioClip audio)
    {
        nextAudioReady = true;
        nextAudio = audio;
    }

    /// <summary>
    /// Shows one panel: it fades and scales the panel in, shows its subtitle, then blocks until the
    /// voice clip stops playing.
    /// </summary>
    private IEnumerator ShowFrame()
    {
        InitEntry(entries[currentEntry]);
        yield return FadeEnumerator(new[]
        {
            new ComicsImageEntry
            {
                image = currentImage, max = maxAlpha, min = minAlpha,
                needChangeScale = currentEntry < entries.Length - 1
            }
        }, true);
        subText.gameObject.SetActive(true);
        ComicsController.instance.comicsSource.Play();
        while (ComicsController.instance.comicsSource.isPlaying)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Entry 0 is prepared before waiting for the loading screen, so its loading overlaps that
    /// wait. Later entries are prepared at the top of their own loop iteration.
    /// </summary>
    IEnumerator ShowingComics()
    {
        isPlaying = true;
        yield return ShowBG();

        currentEntry = 0;
        PrepareNextEntry();
        while (LoadingScreen.IS_LOADING_NOW || LoadingScreen.SHOWED)
            yield return null;
        for (int i = 0; i < entries.Length; i++)
        {
            currentEntry = i;
            if (i > 0)
                PrepareNextEntry();
            // A new page starts unless the entry has addToPrevious. On a new page, the earlier
            // panels fade out and are recycled before the next one appears.
            if (currentEntry != 0 && !entries[i].addToPrevious)
            {
                yield return HideShowedFrame(false);
                ClearActiveImages();
            }

            // The platform activity spinner is shown only while the first entry is still loading.
            // Later entries wait silently.
            if (!nextFrameReady && i == 0)
            {
                Handheld.StartActivityIndicator();
            }
            while (!nextFrameReady)
                yield return true;
            if (i == 0)
            {
                Handheld.StopActivityIndicator();
            }
            yield return ShowFrame();
            subText.gameObject.SetActive(false);
        }

        // After a full run, currentEntry is the last index, so the final hide also fades out the
        // black background.
        yield return HideShowedFrame((currentEntry == entries.Length - 1));
        isPlaying = false;
        OnFinishComics();
    }

    /// <summary>
    /// Fades out every shown panel together. When isFinishHide is set, it also appends the
    /// background, which starts 0.3 seconds later.
    /// </summary>
    IEnumerator HideShowedFrame(bool isFinishHide)
    {
        ComicsImageEntry[] hideEnries = new ComicsImageEntry[showdFrames.Count + (isFinishHide ? 1 : 0)];
        for (int i = 0; i < showdFrames.Count; i++)
        {
            hideEnries[i] = new ComicsImageEntry { image = showdFrames[i], max = maxAlpha, min = minAlpha };
        }

        if (isFinishHide)
            hideEnries[hideEnries.Length - 1] =
                new ComicsImageEntry()
                {
                    image = bgImage,
                    max = new Color(0, 0, 0, 1),
                    min = new Color(0, 0, 0, 0),
                    offset = 0.3f,
                    needChangeScale = false
                };
        yield return FadeEnumerator(hideEnries, false);
    }

    /// <summary>
    /// Drives color, and optionally scale, of several images from one shared parameter t. The
    /// parameter advances by fadeSpeed per unscaled second, so the fade still runs while timeScale
    /// is 0. Each image's offset delays it by offset seconds, because offset * fadeSpeed is
    /// subtracted from t.
    /// </summary>
    public IEnumerator FadeEnumerator(ComicsImageEntry[] images, bool positiveDirection)
    {
        Vector3 minScale = Vector3.one * .9f;
        Vector3 maxScale = Vector3.one;

        float minT = 0;
        // The loop ends only after the slowest image, the one with the largest offset, has passed
        // 1. minT holds the smallest effective progress seen in the last frame.
        for (float t = 0; minT <= 1; t += Time.unscaledDeltaTime * fadeSpeed)
        {
            minT = t;
            for (int i = 0; i < images.Length; i++)
            {
                // Color.Lerp clamps its parameter, so images whose offset keeps the value negative
                // stay at their start color.
                images[i].image.color = Color.Lerp(positiveDirection
                    ? images[i].min
                    : images[i].max, positiveDirection ? images[i].max : images[i].min,
                        t - images[i].offset * fadeSpeed);

                if (images[i].needChangeScale)
                    images[i].image.transform.localScale =
                        Vector3.Lerp(positiveDirection ? minScale : maxScale, positiveDirection ? maxScale : minScale,
                            t - images[i].offset * fadeSpeed);
                minT = Mathf.Min(t - images[i].offset * fadeSpeed, minT);
            }

            yield return null;
        }
    }

    private IEnumerator ShowBG()
    {
        yield return FadeEnumerator(
            new[]
            {
                new ComicsImageEntry
                {
                    image = bgImage, max = new Color(0, 0, 0, 1), min = new Color(0, 0, 0, 0), needChangeScale = false
                }
            }, true);
    }

    private void ShowArrow()
    {
        skipButton.clip = skipButton["HideArrow"].clip;
        skipButton.Play();
        skipButton.Sample();
    }

    /// <summary>
    /// Stops audio and marks "comics_&lt;index&gt;" in PlayerPrefs. It then moves the window under
    /// the trash UI parent and picks the follow-up. Setting the object inactive triggers OnDisable,
    /// which restores timeScale, unloads the bundle and raises the window-hide event.
    /// </summary>
    void OnFinishComics()
    {
        closing = true;
        SoundsController.instance.EnableComicsSnapshot(false);
        ComicsController.instance.comicsSource.Stop();

        bool wasFirstComics = !PlayerPrefs.HasKey("comics_1");
        PlayerPrefs.SetInt("comics_"+currentComics.indexInResourcesFolder, 1);
        PlayerPrefs.Save();
        // Comic index 1 restores normal time here directly, in addition to the reset in OnDisable.
        if (currentComics.indexInResourcesFolder == 1)
        {
            Time.timeScale = 1;
        }

        transform.SetParent(InterfaceController.instance.trashUITransform);
        if (checkPortal)
        {
            Singleton<PortalController>.Instance.EnablePortalEffect();
        }


          
        // Comic 2 chains straight into comic 3, but only if all collections are complete, comic 4
        // has not been seen, and the collections window is active.
        if (currentComics.indexInResourcesFolder == 2 && Singleton<CollectionController>.Instance.HaveAllCollectionsCompleted() &&
             !PlayerPrefs.HasKey("comics_4") && CollectionsWindow.Instance.isActiveAndEnabled) 
        {
            gameObject.SetActive(false);
            ComicsController.instance.DestroyCurrentComics();
            ComicsController.instance.ShowComics(3);
        }
        else if(currentComics.indexInResourcesFolder == 3 || currentComics.indexInResourcesFolder == 5)
        {
            Singleton<PortalController>.Instance.SetPartsForce();
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing unless a comic is playing. It cancels the running coroutines, then runs the
    /// same finish steps as a normal end, and finally returns any on-screen panels to the pool.
    /// </summary>
    public void ForceDisable()
    {
        if (!isPlaying)
            return;
        StopAllCoroutines();
        isPlaying = false;
        subText.gameObject.SetActive(false);
        gameObject.SetActive(false);
        OnFinishComics();
        ClearActiveImages();
    }

    private void ClearActiveImages()
    {
        foreach (Image data in showdFrames)
        {
            data.gameObject.SetActive(false);
        }
        diactiveImages.AddRange(showdFrames);
        showdFrames.Clear();
    }

    /// <summary>
    /// Takes the first pooled Image and activates it. The pool must hold at least one image per
    /// panel on a page, otherwise this dereferences null.
    /// </summary>
    private Image GetImage()
    {
        var image = diactiveImages.FirstOrDefault();
        image.gameObject.SetActive(true);
        diactiveImages.Remove(image);
        return image;
    }

    private void OnDisable()
    {
        Time.timeScale = 1;
        subText.gameObject.SetActive(false);
        checkPortal = false;
        ComicsController.instance.UnloadBundle();
        UIEvents.OnWindowHide.Call(this);
    }

    void OnEnable()
    {
        // Pauses game time while the comic is open. Fades use unscaledDeltaTime for this reason.
        Time.timeScale = 0;
        transform.SetParent(noTrashParent);
        (transform as RectTransform).anchoredPosition = Vector2.zero;
        (transform as RectTransform).sizeDelta = Vector2.zero;
        transform.localScale = Vector3.one;
        // Recycles panels left over from an earlier showing that was interrupted before its images
        // were cleared.
        if (showdFrames.Any())
            ClearActiveImages();
        UIEvents.OnWindowShow.Call(this);

        RectTransform rectTransform = subText.GetComponent<RectTransform>();
        // Places the subtitle above the unsafe bottom area, converting screen pixels with the
        // safe-area vertical scale for this object.
        rectTransform.anchoredPosition = new Vector2(0, (Screen.height - SafeArea.GetSafeArea().bottom) * SafeArea.GetScaleY(gameObject));
    }
    public void Show()
    {
    }

    /// <summary>
    /// Closing the window through the IWindow interface is the same as force-stopping the comic.
    /// </summary>
    public void Hide()
    {
        ForceDisable();
    }
}
