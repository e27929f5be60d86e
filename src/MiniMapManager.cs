/*
 * Keeps a fog-of-war minimap for the current level, with one fog bit per map cell, packed as 8 by
 * 4 cells per int and stored in PlayerPrefs. The InitByLocation event sizes the grid and builds
 * the fog texture, and OnFinishInitMap builds the block texture. Update does nothing until both
 * are done; after that it fades the panel by depth or sleep, writes one queued fog int per frame
 * and scrolls the content to the dog. OnEnterToCell clears fog around the player, and changed ints
 * are queued and flushed on pause or level change.
 */
using System.Collections.Generic;
using MiriZa.SDK.ExEvent;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MiniMapManager : EventBehaviour
{
    public static MiniMapManager Instance;

    /// <summary>
    /// This prefix plus the level number marks that the level's fog ints have already been seeded
    /// in PlayerPrefs.
    /// </summary>
    private const string MINI_MAP_FOG_INIT_PLAYERPREFS = "mini_map_fog_init";
    /// <summary>
    /// Start of each fog int key: _initLevel appends the level and an underscore, and each key adds
    /// another underscore, so level 3, int (2,5) is stored as mmf3__2_5.
    /// </summary>
    private const string MINI_MAP_FOG_PLAYERPREFS = "mmf";

    /// <summary>
    /// UI pixels per map cell; the textures use one texel per cell, and every image and offset is
    /// scaled by this.
    /// </summary>
    public const int CELL_SIZE = 16;

    [SerializeField]
    private GameObject _miniMapPanelGO;
    [SerializeField]
    private CanvasGroup _canvasGroup;
    [SerializeField]
    private RawImage _fogImage;
    [SerializeField]
    private RawImage _levelImage;
    [SerializeField]
    private RectTransform _content;
    [SerializeField]
    private RawImage _fogWindowImage;
    [SerializeField]
    private RawImage _levelWindowImage;
    [SerializeField]
    private RectTransform _contentWindow;
    [SerializeField]
    private RectTransform _backgroundWindow;
    [SerializeField]
    private GameObject _itemPrefab;
    [SerializeField]
    private MiniMapWindow _miniMapWindow;

    /// <summary>
    /// Visible depth from DepthMeter; any value above zero hides the panel.
    /// </summary>
    private float _depth;
    /// <summary>
    /// Static flags set by the two init events; Update needs both to be true, and nothing here sets
    /// them back to false.
    /// </summary>
    public static bool IsFogInit;
    public static bool IsMapInit;
    private bool _isActive;

    //1 бит на ячеку- открыта, нет. массив inttype[][]
    private int[,] _fogArray;
    /// <summary>
    /// Map size in cells; _mapHeight is the level height plus one row, and that last row is drawn
    /// as a border.
    /// </summary>
    private int _mapWidth;
    private int _mapHeight;
    /// <summary>
    /// Fog grid size in ints: each int covers 8 columns by 4 rows, rounded up.
    /// </summary>
    private int _miniMapWidth;
    private int _miniMapHeight;

    /// <summary>
    /// Scratch values shared by Save, GetFogFlag and SetFogFlag; each call overwrites them, so no
    /// caller relies on them afterwards.
    /// </summary>
    private int _indexTemp;
    private int _xTemp;
    private int _yTemp;
    private int _bitTemp;

    private int _xPosTemp;
    private int _yPosTemp;

    //Направление игрока
    private int _posDirection;
    //Радиус видимости
    private int _radiusView;
    //Старая ячейка игрока
    private int _oldCellX;
    private int _oldCellY;

    private Color _transparentColor;
    private Color _fogColor;
    private Color _blockColor;

    private string _initLevel;

    private Texture2D _fogTexture;
    private Texture2D _levelTexture;

    /// <summary>
    /// Fog ints changed since they were last written, encoded as x + y*256. Being a set, an int
    /// queues once however many of its bits change. Decoding is correct only while the grid is
    /// under 256 ints wide, i.e. maps up to 2048 cells.
    /// </summary>
    private HashSet<int> _saveQueue;
    private HashSet<int>.Enumerator _saveQueueEnumerator;

    /// <summary>
    /// Maps each world item to its marker object in the minimap window.
    /// </summary>
    private Dictionary<GameObject, GameObject> _items;

    private ItemBehaviour _itemBehaviourTemp;

    /// <summary>
    /// _isActive starts true, so the first hide condition in Update runs the fade-out.
    /// </summary>
    private void Awake()
    {
        base.Awake();
        Instance = this;
        _isActive = true;
    }

    private void Start()
    {
        // Alpha 0 lets revealed fog cells and empty blocks show whatever is underneath.
        _transparentColor = new Color(0, 0, 1, 0);
        _fogColor = new Color32(152, 99, 65, 255);
        _blockColor = new Color32(211, 157, 97, 255);
        // Level images stay at zero size until InitLevel sizes them, so nothing shows before the
        // map exists.
        _levelImage.rectTransform.sizeDelta = Vector2.zero;
        _levelWindowImage.rectTransform.sizeDelta = Vector2.zero;
        _items = new Dictionary<GameObject, GameObject>();
    }

    private void Update()
    {
        // Both the fog and the map textures must exist before anything below touches them.
        if (!IsFogInit || !IsMapInit)
        {
            return;
        }
        _depth = DepthMeter.GetVisibleDepth();
        // The tutorial forces a negative depth, so the panel stays visible there.
        if (TutorialSceneController.ShowMiniMap)
        {
            _depth = -10;
        }
        if (_depth > 0 || (Singleton<SleepController>.Instance!=null && Singleton<SleepController>.Instance.IsSleeping))
        {
            if (_isActive)
            {
                // The panel is deactivated only after the fade-out ends, so the fade stays
                // visible.
                _canvasGroup.DOFade(0f, 0.3f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    _miniMapPanelGO.SetActive(false);
                });
                // The flag flips immediately, so the tween starts once rather than every frame.
                _isActive = false;
            }
        }
        else if (!_isActive)
        {
            // A fade-out still running would hide the panel when it ends.
            _canvasGroup.DOKill();
            _miniMapPanelGO.SetActive(true);
            _canvasGroup.DOFade(1f, 0.3f).SetEase(Ease.Linear).OnComplete(() =>
            {
                _canvasGroup.alpha = 1f;
            });
            _isActive = true;
        }

        // Writes at most one queued fog int per frame, which spreads the PlayerPrefs writes out
        // over frames.
        Save(false);

        if (_isActive)
        {
            // The content is only repositioned while the panel is shown.
            UpdatePosMap();
        }
    }

    [ExEventHandler(typeof(ApplicationEvents.InitByLocation))]
    public void InitByLocation(ApplicationEvents.InitByLocation e)
    {
        // Blocks of the previous level still queued are written before its fog is replaced.
        Save(true);
        // With Width 50 and Height 30: _mapHeight is 31, and the grid is ceil(50/8)=7 by
        // ceil(31/4)=8 ints.
        _mapWidth = LevelController.currentLevelData.Width;
        _mapHeight = LevelController.currentLevelData.Height + 1;
        // Per-level key prefix used by InitFog and Save; it must be set before either runs.
        _initLevel = MINI_MAP_FOG_PLAYERPREFS + LevelController.currentLevel + "_";

        _miniMapWidth = Mathf.CeilToInt(_mapWidth / 8.0f);
        _miniMapHeight = Mathf.CeilToInt(_mapHeight / 4.0f);

        InitFog();
        // The queue is created only after InitFog, so Save returns early on the very first level
        // load.
        _saveQueue = new HashSet<int>();
        // -1 means there is no previous cell, so the first OnEnterToCell skips the direction-based
        // reveal.
        _oldCellX = -1;
        _oldCellY = -1;
        IsFogInit = true;
    }

    [ExEventHandler(typeof(ApplicationEvents.OnFinishInitMap))]
    public void OnFinishInitMap(ApplicationEvents.OnFinishInitMap e)
    {
        // Runs after the map exists, because CreateLevelTexture reads block controllers from Map.
        InitLevel();
        IsMapInit = true;
    }

    private void InitFog()
    {
        _fogArray = new int[_miniMapWidth, _miniMapHeight];
        // A level that was seeded before has every int read back; a missing key counts as 0, which
        // means fully fogged.
        if (PlayerPrefs.HasKey(MINI_MAP_FOG_INIT_PLAYERPREFS + LevelController.currentLevel))
        {
            for (int i = 0; i < _miniMapWidth; i++)
            {
                for (int j = 0; j < _miniMapHeight; j++)
                {
                    if (PlayerPrefs.HasKey(_initLevel + "_" + i + "_" + j))
                    {
                        _fogArray[i, j] = PlayerPrefs.GetInt(_initLevel + "_" + i + "_" + j);
                    }
                    else
                    {
                        _fogArray[i, j] = 0;
                    }
                }
            }
        }
        else
        {
            // On first visit, every int is written as 0 and the level is marked seeded, then saved
            // at once.
            for (int i = 0; i < _miniMapWidth; i++)
            {
                for (int j = 0; j < _miniMapHeight; j++)
                {
                    _fogArray[i, j] = 0;
                    PlayerPrefs.SetInt(_initLevel + "_" + i + "_" + j, 0);
                }
            }
            PlayerPrefs.SetInt(MINI_MAP_FOG_INIT_PLAYERPREFS + LevelController.currentLevel, 1);
            PlayerPrefs.Save();
        }

        // Must follow the grid fill, because the texture is built from _fogArray.
        CreateFogTexture();

        // The content is 32 px taller than the images; UpdatePosMap subtracts the same 32.
        _content.sizeDelta = new Vector2(_mapWidth * CELL_SIZE, _mapHeight * CELL_SIZE + 32);
        _fogImage.rectTransform.sizeDelta = new Vector2(_mapWidth * CELL_SIZE, _mapHeight * CELL_SIZE);
        _fogImage.texture = _fogTexture;

        _contentWindow.sizeDelta = new Vector2(_mapWidth * CELL_SIZE, _mapHeight * CELL_SIZE + 32);
        _fogWindowImage.rectTransform.sizeDelta = new Vector2(_mapWidth * CELL_SIZE, _mapHeight * CELL_SIZE);
        _fogWindowImage.texture = _fogTexture;
    }

    private void InitLevel()
    {
        CreateLevelTexture();
        _levelImage.rectTransform.sizeDelta = new Vector2(_mapWidth * CELL_SIZE, _mapHeight * CELL_SIZE);
        _levelImage.texture = _levelTexture;

        _levelWindowImage.rectTransform.sizeDelta = new Vector2(_mapWidth * CELL_SIZE, _mapHeight * CELL_SIZE);
        _levelWindowImage.texture = _levelTexture;
    }

    /// <summary>
    /// When the app goes to background, every queued fog int is written and PlayerPrefs is saved.
    /// </summary>
    private void OnApplicationPause(bool status)
    {
        if (status)
        {
            Save(true);
        }
    }

    /// <summary>
    /// One texel per cell with point filtering, so cells stay sharp when scaled by CELL_SIZE.
    /// Revealed cells, the left and right columns and the last row are transparent; all other cells
    /// take the fog color.
    /// </summary>
    private void CreateFogTexture()
    {
        _fogTexture = new Texture2D(_mapWidth, _mapHeight, TextureFormat.RGBA32, false);
        _fogTexture.filterMode = FilterMode.Point;

        for (int i = 0; i < _mapWidth; i++)
        {
            for (int j = 0; j < _mapHeight; j++)
            {
                // GetFogFlag comes first, so its grid lookup runs for every cell, the border cells
                // included.
                if (GetFogFlag(i, j) || i == 0 || i == _mapWidth - 1 || j == _mapHeight - 1)
                {
                    _fogTexture.SetPixel(i, j, _transparentColor);
                    continue;
                }
                _fogTexture.SetPixel(i, j, _fogColor);
            }
        }
        _fogTexture.Apply();
    }

    /// <summary>
    /// Same texel layout as the fog: border columns and the last row are black, empty blocks are
    /// transparent and the rest take the block color.
    /// </summary>
    private void CreateLevelTexture()
    {
        _levelTexture = new Texture2D(_mapWidth, _mapHeight, TextureFormat.RGBA32, false);
        _levelTexture.filterMode = FilterMode.Point;

        BlockController blockTemp;

        for (int i = 0; i < _mapWidth; i++)
        {
            for (int j = 0; j < _mapHeight; j++)
            {
                if (i == 0 || i == _mapWidth - 1 || j == _mapHeight - 1)
                {
                    _levelTexture.SetPixel(i, j, Color.black);
                    continue;
                }
                blockTemp = Singleton<Map>.Instance.GetBlockController(i, j);
                if (blockTemp.IsEmpty)
                {
                    _levelTexture.SetPixel(i, j, _transparentColor);
                    continue;
                }
                _levelTexture.SetPixel(i, j, _blockColor);
            }
        }
        _levelTexture.Apply();
    }

    /// <summary>
    /// With flush false, writes the first queued int only; with flush true, drains the whole queue
    /// and then calls PlayerPrefs.Save. Before the first InitByLocation the queue is null and
    /// nothing happens.
    /// </summary>
    private void Save(bool flush)
    {
        if (_saveQueue == null)
        {
            return;
        }
        if (_saveQueue.Count > 0)
        {
            // A fresh enumerator is taken for each item because Remove changes the set and
            // invalidates any earlier enumerator.
            _saveQueueEnumerator = _saveQueue.GetEnumerator();
            _saveQueueEnumerator.MoveNext();
            _indexTemp = _saveQueueEnumerator.Current;
            // Decodes the queue index: 517 gives x = 517 % 256 = 5 and y = 517 / 256 = 2.
            _xTemp = _indexTemp % 256;
            _yTemp = _indexTemp / 256;
            PlayerPrefs.SetInt(_initLevel + "_" + _xTemp + "_" + _yTemp, _fogArray[_xTemp, _yTemp]);
            _saveQueue.Remove(_indexTemp);
        }

        if (flush)
        {
            while (_saveQueue.Count > 0)
            {
                _saveQueueEnumerator = _saveQueue.GetEnumerator();
                _saveQueueEnumerator.MoveNext();
                _indexTemp = _saveQueueEnumerator.Current;
                _xTemp = _indexTemp % 256;
                _yTemp = _indexTemp / 256;
                PlayerPrefs.SetInt(_initLevel + "_" + _xTemp + "_" + _yTemp, _fogArray[_xTemp, _yTemp]);
                _saveQueue.Remove(_indexTemp);
            }

            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Cell (13,6) lies in int (13/8, 6/4) = (1,1), at bit 13%8 + (6%4)*8 = 5 + 16 = 21. Bits run
    /// from 0 to 31; bit 31 is the sign bit, and the mask comparison still works there. There is no
    /// bounds check, so callers pass in-range cells.
    /// </summary>
    private bool GetFogFlag(int x, int y)
    {
        _xTemp = x / 8;
        _yTemp = y / 4;
        _bitTemp = (x % 8 + (y % 4) * 8);
        return (_fogArray[_xTemp, _yTemp] & (1 << _bitTemp)) == (1 << _bitTemp);
    }

    /// <summary>
    /// Out-of-map cells are ignored, so reveal shapes can extend past the edges.
    /// </summary>
    private void SetFogFlag(int x, int y)
    {
        if (x < 0 || x >= _mapWidth || y < 0 || y >= _mapHeight)
        {
            return;
        }

        _xTemp = x / 8;
        _yTemp = y / 4;
        _bitTemp = (x % 8 + (y % 4) * 8);
        // Only a cell that was still fogged changes its bit, queues its int and becomes a
        // transparent texel. The texture is not applied here; OnEnterToCell applies it once after
        // all changes.
        if ((_fogArray[_xTemp, _yTemp] & (1 << _bitTemp)) != (1 << _bitTemp))
        {
            _fogArray[_xTemp, _yTemp] |= (1 << _bitTemp);
            _saveQueue.Add(_xTemp + _yTemp * 256);
            _fogTexture.SetPixel(x, y, _transparentColor);
        }
    }

    /// <summary>
    /// Staying in the same cell does nothing. Negative y is ignored.
    /// </summary>
    public void OnEnterToCell(int x, int y, bool fullRectangle = false)
    {
        if (_oldCellX == x && _oldCellY == y)
        {
            return;
        }

        if (y < 0)
        {
            return;
        }

        if (fullRectangle)
        {
            // Reveal radius r is the light radius rounded up.
            _radiusView = Mathf.CeilToInt(Singleton<LightController>.Instance.GetFactRad());
            for (_xPosTemp = -_radiusView; _xPosTemp <= _radiusView; _xPosTemp++)
            {
                for (_yPosTemp = -_radiusView; _yPosTemp <= _radiusView; _yPosTemp++)
                {
                    // Reveals a diamond of cells within Manhattan distance r; r = 2 gives 13
                    // cells.
                    if (Mathf.Abs(_xPosTemp) + Mathf.Abs(_yPosTemp) - Mathf.Epsilon <= _radiusView)
                    {
                        SetFogFlag(x + _xPosTemp, y + _yPosTemp);
                    }
                }
            }
        }

        if (y == 0)
        {
            // In row 0, row k from y to y+r reveals x−(r−k) through x+(r−k), which is the half
            // diamond on the increasing-y side.
            _radiusView = Mathf.CeilToInt(Singleton<LightController>.Instance.GetFactRad());
            for (_yPosTemp = 0; _yPosTemp <= _radiusView; _yPosTemp++)
            {
                for (_xPosTemp = -_radiusView + _yPosTemp; _xPosTemp <= _radiusView - _yPosTemp; _xPosTemp++)
                {
                    SetFogFlag(x + _xPosTemp, y + _yPosTemp);
                }
            }
        }
        else
        {
            // On a horizontal move, only the leading half of the diamond rings at distances r and
            // r−1 is revealed, which covers the cells that newly came into range. The i > 0 bound
            // skips radius 0, and r = 1 does ring 1 only.
            if (_oldCellX != x && _oldCellX != -1)
            {
                //поизменилось X
                _radiusView = Mathf.CeilToInt(Singleton<LightController>.Instance.GetFactRad());
                _posDirection = (int)Mathf.Sign(x - _oldCellX);
                for (int i = _radiusView; i > 0 && i >= _radiusView - 1; i--)
                {
                    for (_yPosTemp = -i; _yPosTemp < 0; _yPosTemp++)
                    {
                        // Each cell has |dx| + |dy| = i, with dx on the side of movement; r = 3
                        // moving right reveals the right halves of rings 3 and 2.
                        SetFogFlag(x + (i + _yPosTemp) * _posDirection, y + _yPosTemp);
                    }
                    for (_yPosTemp = 0; _yPosTemp <= i; _yPosTemp++)
                    {
                        SetFogFlag(x + (i - _yPosTemp) * _posDirection, y + _yPosTemp);
                    }
                }
            }

            // A vertical move does the same with axes swapped, and a diagonal move runs both
            // blocks.
            if (_oldCellY != y && _oldCellY != -1)
            {
                //поизменилось Y
                _radiusView = Mathf.CeilToInt(Singleton<LightController>.Instance.GetFactRad());
                _posDirection = (int)Mathf.Sign(y - _oldCellY);
                for (int i = _radiusView; i > 0 && i >= _radiusView - 1; i--)
                {
                    for (_xPosTemp = -i; _xPosTemp < 0; _xPosTemp++)
                    {
                        SetFogFlag(x + _xPosTemp, y + (i + _xPosTemp) * _posDirection);
                    }
                    for (_xPosTemp = 0; _xPosTemp <= i; _xPosTemp++)
                    {
                        SetFogFlag(x + _xPosTemp, y + (i - _xPosTemp) * _posDirection);
                    }
                }
            }
        }
        // All SetPixel changes from this call are uploaded once here; the current cell is stored
        // afterwards for the next direction check.
        _fogTexture.Apply();
        _oldCellX = x;
        _oldCellY = y;
    }

    /// <summary>
    /// Clears one block texel when a block becomes empty; it does nothing before InitLevel, and
    /// each call uploads the texture.
    /// </summary>
    public void SetEmptyBlock(int x, int y)
    {
        if (_levelTexture == null)
        {
            return;
        }
        _levelTexture.SetPixel(x, y, _transparentColor);
        _levelTexture.Apply();
    }

    public void OpenMiniMapWindow()
    {
        _miniMapWindow.Show();
    }

    /// <summary>
    /// The window's Hide shows the panel again when the player is not sleeping.
    /// </summary>
    public void CloseMiniMapWindow()
    {
        // The window's Hide shows the panel again when not sleeping.
        _miniMapWindow.Hide();
    }

    /// <summary>
    /// Crystal goods, balls the buff controller won't show and boxes in the ground get no marker.
    /// </summary>
    public void AddItem(Vector2 position, GameObject item)
    {
        _itemBehaviourTemp = item.GetComponent<ItemBehaviour>();
        if (_itemBehaviourTemp != null)
        {
            if (_itemBehaviourTemp.useableItem is CrystalsAsGoods)
            {
                return;
            }
            if (_itemBehaviourTemp.useableItem is BallAsGood && !Singleton<BuffController>.Instance.CanShowBalls())
            {
                return;
            }
        }

        if (item.GetComponent<BoxBehaviour>() != null && item.GetComponent<BoxBehaviour>().data.inGround)
        {
            return;
        }

        bool isAltar = (item.GetComponent<AltarBehaviour>() != null);

        GameObject tempObject;
        Transform parentContent = _miniMapWindow.GetItemsContainer().transform;
        // A marker that already exists is reused, so a repeated call only moves it.
        if (_items.ContainsKey(item))
        {
            tempObject = _items[item];
        }
        else
        {
            tempObject = Instantiate(_itemPrefab, parentContent);
            _items.Add(item, tempObject);
        }

        // Markers sit half a cell in; altars sit a full cell in and are scaled 1.5. Cell (10,5)
        // gives (168,72) normally, or (176,64) for an altar.
        tempObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(position.x * CELL_SIZE + (isAltar ? CELL_SIZE : CELL_SIZE / 2), position.y * CELL_SIZE - (isAltar ? CELL_SIZE : CELL_SIZE / 2));
        if (isAltar)
        {
            tempObject.transform.localScale = 1.5f * Vector3.one;
        }

    }

    /// <summary>
    /// Items without a marker are ignored; otherwise the marker is destroyed and forgotten.
    /// </summary>
    public void RemoveItem(GameObject item)
    {
        if (!_items.ContainsKey(item))
        {
            return;
        }
        Destroy(_items[item]);
        _items.Remove(item);
    }

    public RawImage GetFogImage()
    {
        return _fogImage;
    }

    public RawImage GetFogWindowImage()
    {
        return _fogWindowImage;
    }

    public GameObject GetMinimapPanelGO()
    {
        return _miniMapPanelGO;
    }

    /// <summary>
    /// Keeps the dog's cell at a fixed spot: dog (10,5) gives (−93, −179), with the 32 matching the
    /// extra content height.
    /// </summary>
    private void UpdatePosMap()
    {
        _content.anchoredPosition = new Vector2(-DogBehaviour.DOG_POS_IN_CURRENT_FRAME.x * CELL_SIZE + 67, -DogBehaviour.DOG_POS_IN_CURRENT_FRAME.y * CELL_SIZE - 67 - 32);
    }
}
