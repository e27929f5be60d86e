/*
 * Tests the minimap: fog that opens around the dog and is saved to PlayerPrefs per block; the map
 * window opened and closed by the manager or the back button; the corner panel's fade; the fog
 * texture at start; and the markers added for objects. Start builds a 16x10 level-0 location with
 * light radius 2, a grid of block controllers, a hidden MiniMapWindow, and a MiniMapManager wired
 * to it. It then fires InitByLocation and OnFinishInitMap and runs a frame; most tests call it
 * first. Fog reads the saved mask of one block.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MiniMapTests : GameTest
{
    MiniMapManager miniMap;
    MiniMapWindow window;
    RectTransform icon;

    /// <summary>A 16x10 location at level 0, the light radius 2, the corner map and its window.</summary>
    void Start()
    {
        LevelController.currentLevel = 0;
        LevelController.currentLevelData = new LocationData { Width = 16, Height = 10 };
        LoadingScreen.IS_LOADING_NOW = false;
        Setup.Interface();
        UpgradeBehaviour light = Create<UpgradeBehaviour>();
        // Light value 2 is the fog radius seen in the diamond test: entering (10, 0) opens x 8 to
        // 12 on row 0, 9 to 11 on row 1, and 10 on row 2.
        light.ValuePerUpgrade = new[] { 2 };
        Singleton<LightController>.Instance.Upgrader = light;
        Map map = Create<Map>();
        // 16 by 11 grid. The loop fills entry i at x = i % 16 and y = i / 16, 176 controllers in
        // all.
        map.blocks = new BlockController[16, 11];
        for (int i = 0; i < map.blocks.Length; i++)
            map.blocks[i % 16, i / 16] = map.gameObject.AddComponent<BlockController>();

        GameObject go = new GameObject("MiniMapWindow");
        // The window object starts inactive; the tests expect opening to activate it.
        go.SetActive(false);
        window = go.AddComponent<MiniMapWindow>();
        icon = Setup.Ui<Image>("PlayerIcon").rectTransform;
        Setup.Set(window, "_playerIconWindow", icon);
        Setup.Fill(window, "_contentWindow", "_contentMaskWindow", "_backgroundWindow", "_itemsPanel", "_itemsWindow", "_miniMapPanelGO",
            "_closeButton", "_itemsContainer", "_decorContainer", "_tutorialArrow", "_canvasGroup");

        miniMap = Create<MiniMapManager>();
        Setup.Fill(miniMap, "_fogImage", "_levelImage", "_fogWindowImage", "_levelWindowImage", "_content", "_contentWindow",
            "_miniMapPanelGO", "_canvasGroup", "_itemPrefab");
        Setup.Set(miniMap, "_miniMapWindow", window);
        // The window gets the manager's own panel object, which it hides while open and shows
        // again on close.
        Setup.Set(window, "_miniMapPanelGO", miniMap.GetMinimapPanelGO());
        ApplicationEvents.InitByLocation.Call();
        ApplicationEvents.OnFinishInitMap.Call();
        Frames(1);
    }

    static int Fog(int x, int y)
    {
        // Key "mmf0__" plus the block's column and row. The value is that block's cell bit mask.
        return PlayerPrefs.GetInt("mmf0__" + x + "_" + y);
    }

    [Fact]
    public void DiggingOpensTheFogAndTheMapWindowShowsTheDogAndClosesOnBack()
    {
        SceneManager.LoadScene("Main");
        Start();
        Create<BackButtonBehaviour>();
        DogBehaviour dog = Setup.Dog();
        // The dog walks down column 10 from row 0 to row 5. Cell (10, 5) lies in block (1, 1) as
        // bit 10 % 8 + (5 % 4) * 8 = 10, which must be set.
        for (int y = 0; y <= 5; y++)
        {
            dog.transform.position = new Vector3(10, -y, 0);
            Frames(2);
        }
        Frames(5);
        Assert.Equal(1 << 10, Fog(1, 1) & (1 << 10));

        dog.transform.position = new Vector3(2, 3, 0);
        Frames(1);
        // With the window open, the corner panel is hidden and the player icon is checked at (39,
        // 9).
        miniMap.OpenMiniMapWindow();
        Frames(4);
        Assert.True(window.gameObject.activeSelf);
        Assert.False(miniMap.GetMinimapPanelGO().activeSelf);
        Assert.Equal(new Vector2(39, 9), icon.anchoredPosition);

        // Escape acts as back: the window closes, no interface window stays open, and the corner
        // panel returns.
        Engine.Press(KeyCode.Escape);
        Frames(10);
        Assert.False(window.gameObject.activeSelf);
        Assert.False(InterfaceController.instance.IsAnyWindowsOpened());
        Assert.True(miniMap.GetMinimapPanelGO().activeSelf);
    }

    [Fact]
    public void TheCornerMapStaysWhenItIsShownAgainBeforeItsFadeOutEnds()
    {
        Start();
        // At y 3 the dog is above row 0, outside the map; at y -3 it is in row 3. The panel is
        // expected to be shown by then.
        DogBehaviour.DOG_POS_IN_CURRENT_FRAME = new Vector3(2, 3, 0);
        Frames(1);
        DogBehaviour.DOG_POS_IN_CURRENT_FRAME = new Vector3(2, -3, 0);
        Frames(5);
        Assert.True(miniMap.GetMinimapPanelGO().activeSelf);

        // Opening and closing one frame apart must leave the panel shown ten frames later.
        miniMap.OpenMiniMapWindow();
        Frames(1);
        miniMap.CloseMiniMapWindow();
        Frames(10);
        Assert.True(miniMap.GetMinimapPanelGO().activeSelf);
    }

    [Fact]
    public void TheLocationLoadedAtTheStartIsUnderFog()
    {
        Create<DBController>();
        UniLocationData location = Create<UniLocationData>();
        location.locations = new[] { new LocationVersionEntry { location = new LocationData { Width = 16, Height = 10 },
            version = new List<PlatformVersionEntry> { new PlatformVersionEntry() } } };
        Create<LevelController>().locations = new[] { location };
        miniMap = Create<MiniMapManager>();
        Setup.Fill(miniMap, "_fogImage", "_levelImage", "_fogWindowImage", "_levelWindowImage", "_content", "_contentWindow");
        Frames(2);
        // Reads the fog texture's pixels through the non-public pixels field. Index 5 * 16 + 5 is
        // column 5 of row 5 in the 16-wide texture, which must hold the fog colour.
        Color[] fog = (Color[])typeof(Texture2D).GetField("pixels", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(miniMap.GetFogImage().texture);
        Assert.Equal((Color)new Color32(152, 99, 65, 255), fog[5 * 16 + 5]);
    }

    [Fact]
    public void TheFogOpensHalfADiamondOnTheTopRowThenTheLeadingEdgeAndOnlyWithinTheMap()
    {
        Start();
        // Blocks are 8x4 cells, a bit each: bit x % 8 + (y % 4) * 8 of block [x / 8, y / 4].
        miniMap.OnEnterToCell(10, 0);
        // The fog mask is written to PlayerPrefs on pause, so each check pauses first.
        miniMap.gameObject.SendMessage("OnApplicationPause", true);
        Assert.Equal(0x1F | 0x7 << 9 | 1 << 18, Fog(1, 0));

        // A full diamond round (14, 6), cut at the map's right edge (x 16).
        miniMap.OnEnterToCell(14, 6, true);
        miniMap.gameObject.SendMessage("OnApplicationPause", true);
        // Row 6 spans x 12 to 16. Only 12 to 15 exist, bits 4 to 7, giving 0xF0 shifted by 16. Row
        // 8 falls in block (1, 2), where only x 14 opens.
        Assert.Equal(0x40 | 0xE0 << 8 | 0xF0 << 16 | 0xE0 << 24, Fog(1, 1));
        Assert.Equal(0x40, Fog(1, 2));

        // A step right opens only the new cells of the leading edge, (15, 4) and (15, 8).
        miniMap.OnEnterToCell(15, 6);
        miniMap.gameObject.SendMessage("OnApplicationPause", true);
        // (15, 4) adds bit 7 to row 0 of block (1, 1), turning 0x40 into 0xC0; the same holds for
        // (15, 8) in block (1, 2). Blocks of column 0 (x 0 to 7) stay closed.
        Assert.Equal(0xC0 | 0xE0 << 8 | 0xF0 << 16 | 0xE0 << 24, Fog(1, 1));
        Assert.Equal(0xC0, Fog(1, 2));
        Assert.Equal(0, Fog(0, 0) | Fog(0, 1));
    }

    [Fact]
    public void MarkersSitMidCellAltarsLargerAndCrystalsAndBuriedBoxesGetNone()
    {
        Start();
        GameObject item = new GameObject("Item");
        GameObject altar = new GameObject("Altar", typeof(AltarBehaviour));
        ItemBehaviour crystal = Create<ItemBehaviour>();
        crystal.useableItem = Create<CrystalsAsGoods>();
        BoxBehaviour box = Create<BoxBehaviour>();
        box.data = new DBDataBox { inGround = true };
        Transform markers = window.GetItemsContainer().transform;

        miniMap.AddItem(new Vector2(3, -2), item);
        miniMap.AddItem(new Vector2(5, -2), item);
        miniMap.AddItem(new Vector2(3, -2), altar);
        miniMap.AddItem(new Vector2(1, -1), crystal.gameObject);
        miniMap.AddItem(new Vector2(1, -1), box.gameObject);
        // The same object added twice keeps one marker, and the crystal and the buried box get
        // none. That leaves two: the item's, then the altar's, scaled 1.5.
        Assert.Equal(2, markers.childCount);
        Assert.Equal(new Vector2(88, -40), ((RectTransform)markers.GetChild(0)).anchoredPosition);
        Assert.Equal(new Vector2(64, -48), ((RectTransform)markers.GetChild(1)).anchoredPosition);
        Assert.Equal(1.5f * Vector3.one, markers.GetChild(1).localScale);

        // Removal is by object, not position, and drops that object's marker.
        miniMap.RemoveItem(item);
        Assert.Equal(1, markers.childCount);
    }
}
