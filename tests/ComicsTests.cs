/*
 * Plays comics through ComicsController and ComicsBehaviour, with sprites and voice clips served
 * from AssetBundleManager.Assets. Start builds the interface, the controller with its audio
 * source, and the inactive comics object with a pool of hidden frame images, then hands over the
 * comics. Comic makes one comic whose frame i points at sprite i and voice i. The tests run frames
 * and check the time scale, shown sprites, subtitles, the clip played and the PlayerPrefs mark
 * comics_N that records a comic as seen.
 */
using AssetBundles;
using Core;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ComicsTests : GameTest
{
    ComicsBehaviour comics;
    ComicsController controller;
    Image[] pool;

    /// <summary>The comics window over a canvas, with a pool of frame images, and the comics by number.</summary>
    void Start(int images, params AbstractComics[] comicses)
    {
        Setup.Interface();
        Create<AssetLoadingManager>();
        controller = Create<ComicsController>();
        controller.comicsSource = controller.gameObject.AddComponent<AudioSource>();
        controller.comicses = comicses;
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        GameObject go = new GameObject("Comics", typeof(RectTransform));
        go.SetActive(false);
        comics = go.AddComponent<ComicsBehaviour>();
        comics.fadeSpeed = 5;
        comics.noTrashParent = canvas.transform;
        comics.bgImage = Setup.Ui<Image>("Bg");
        comics.subText = Setup.Ui<LocalizedText>("Subtitles");
        // Every pool image starts hidden and is listed in diactiveImages; comic frames are drawn
        // from this pool.
        pool = new Image[images];
        for (int i = 0; i < images; i++)
        {
            pool[i] = Setup.Ui<Image>("Frame" + i);
            pool[i].gameObject.SetActive(false);
            comics.diactiveImages.Add(pool[i]);
        }
    }

    static AbstractComics Comic(int index, int frames)
    {
        AbstractComics comic = Create<AbstractComics>();
        comic.indexInResourcesFolder = index;
        comic.entries = new ComicsEntry[frames];
        for (int i = 0; i < frames; i++)
            comic.entries[i] = new ComicsEntry { spriteIndex = i, voiceSoundIndex = i, subtitles = "Comics." + index + "." + i, spriteSize = new Vector2(100, 100) };
        return comic;
    }

    [Fact]
    public void AComicPausesTimePlaysItsFramesThenIsRecordedAndTimeRestored()
    {
        // A 200 by 100 sprite for frame 0 of comic 4, stored under comics/4_0; its one-second
        // voice, 44100 samples at 44100 Hz, goes under comics/Phrase_40.
        Sprite first = Sprite.Create(null, new Rect(0, 0, 200, 100), Vector2.zero, 100f);
        AssetBundleManager.Assets["comics/4_0"] = first;
        AssetBundleManager.Assets["comics/Phrase_40"] = AudioClip.Create("Phrase_40", 44100, 1, 44100, false);
        Start(2, Comic(4, 2));

        controller.ShowComics(4);
        Frames(1);
        // Time stands still while the comic plays.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(comics.isPlaying);
        Frames(30);
        Assert.True(comics.isPlaying);
        Assert.Same(first, pool[0].sprite);
        // The frame image takes the sprite's 200 by 100 size, not the 100 by 100 given in the
        // entry.
        Assert.Equal(new Vector2(200, 100), pool[0].rectTransform.sizeDelta);

        Frames(30);
        // By now frame 1 has shown with its sprite, subtitle key and voice Phrase_41, the comic
        // has closed, comics_4 is set to 1 and time runs again.
        Assert.Equal("4_1", pool[1].sprite.name);
        Assert.Equal("Comics.4.1", comics.subText.localizedKey);
        Assert.Equal("Phrase_41", controller.comicsSource.clip.name);
        Assert.False(comics.gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("comics_4"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ANextComicTakesBackTheFramesTheLastLeftShownAndBackStopsItAsSeen()
    {
        SceneManager.LoadScene("Main");
        // Comic 7's voice is 441000 samples at 44100 Hz, ten seconds, so it is still playing when
        // the back key is pressed.
        AssetBundleManager.Assets["comics/Phrase_70"] = AudioClip.Create("Phrase_70", 441000, 1, 44100, false);
        // A pool of one image, so comic 7 can show only if comic 6 gave that image back.
        Start(1, Comic(6, 1), Comic(7, 1));
        LevelController.currentLevel = 0;
        LoadingScreen.IS_LOADING_NOW = false;
        Create<BackButtonBehaviour>();

        controller.ShowComics(6);
        Frames(30);
        Assert.Equal(1, PlayerPrefs.GetInt("comics_6"));
        controller.DestroyCurrentComics();
        controller.ShowComics(7);
        Frames(20);
        Assert.True(comics.isPlaying);
        Assert.Equal("7_0", pool[0].sprite.name);

        // Escape stops comic 7 and hides it, still marks comics_7 as seen, and restores time.
        Engine.Press(KeyCode.Escape);
        Frames(1);
        Assert.False(comics.isPlaying || comics.gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("comics_7"));
        Assert.Equal(1f, Time.timeScale);
    }
}
