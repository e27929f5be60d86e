/*
 * A two-part door on the map that opens only when DoorsController reports its key as found for the
 * current main level. Opening disables the blocking collider and the enter trigger. A
 * player-driven open plays a sound, tweens the halves apart and saves; an open during load snaps
 * the halves straight to the open pose. Save writes position, GUID and closed state to a
 * DBDataDoor record only when something changed. Doors are spawned from a prefab by SpawnDoor and
 * coloured by Init, and on destruction they remove themselves from DoorsController and the
 * minimap.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class DoorBehaviour : MonoBehaviour, IGuidObject {

    [SerializeField] private Transform _upDoorTransform;
    [SerializeField] private Transform _downDoorTransform;

    [SerializeField] private SpriteRenderer _closeCrystal;
    [SerializeField] private SpriteRenderer _upColorLine;
    [SerializeField] private SpriteRenderer _downColorLine;

    [SerializeField] private BoxCollider2D _boxCollider2D;
    [SerializeField] private GameObject _enterTrigger;
    
    private DBDataDoor _data;

    private GuidForObject guidForObject;
    public GuidForObject GuidForObject
    {
        get
        {
            // Looked up on first access and cached.
            if (guidForObject == null)
                guidForObject = GetComponent<GuidForObject>();

            return guidForObject;
        }
    }
    
    public Guid ItemGUID 
    {
        get { return GuidForObject.ItemGUID; }
    }
    public string ItemGUIDString 
    {
        get { return GuidForObject.ItemGUIDString; }
    }
    
    public DBDataDoor data { get => _data; set => _data = value; }

    private bool closed = true;

    public bool IsClose()
    {
        return closed;
    }

    public void OpenDoor(bool isLoad = true)
    {
        // A door that is already open ignores the call, so repeated trigger entries do nothing.
        if (closed != true)
            return;

        if (DoorsController.Instance.CheckKey(ItemGUIDString) == false)
            return;

        closed = false;
        _boxCollider2D.enabled = false;
        _enterTrigger.SetActive(false);
        if (isLoad == false)
        {
            GetComponent<AudioSource>().Play();
            StartAnimate();
            Save();
        }
        else
        {
            StartFlashAnimate();
        }
    }

    public void Save() {
        if (_data == null)
            _data = new DBDataDoor();

        // Skips the database write when the rounded position and the closed state all match the
        // stored record. A freshly created record is written unless its default fields already
        // match.
        if (_data.PositionX == Mathf.RoundToInt(transform.position.x))
            if (_data.PositionY == Mathf.RoundToInt(transform.position.y))
                if (_data.IsClosed == closed)
                    return;

        _data.PositionX = Mathf.RoundToInt(transform.position.x);
        _data.PositionY = Mathf.RoundToInt(transform.position.y);
        _data.Guid = ItemGUIDString;
        _data.IsClosed = closed;

        DBController.Instance.AddObject(_data);
    }


    public DoorBehaviour SpawnDoor(float posX, float posY, bool isClosed) {
        // Clears the map zone at the door's place before instancing the prefab there.
        MapController.Instance.ExplodeZone(0, new Vector2(posX, posY), false, false, null, false, false, true, true);
        GameObject doorObj = Instantiate(this.gameObject, new Vector3(posX, posY, 0), Quaternion.identity);
        doorObj.transform.SetParent(Map.Instance.transform);
        BlockController adminStone = MapController.getBC(Mathf.RoundToInt(posX) -1, Mathf.RoundToInt(posY));
        // A door with an admin stone directly to its left (x - 1) is rotated 90 degrees.
        if (adminStone as FilledBlockController && (adminStone as FilledBlockController).ContainType == ContainObjectType.AdminStone)
            doorObj.transform.localRotation = Quaternion.Euler(0, 0, 90);
        closed = isClosed;
        return doorObj.GetComponent<DoorBehaviour>();
    }

    public void Init(Color32 color)
    {
        _upColorLine.color = color;
        _downColorLine.color = color;
        // A saved record marking the door open reopens it in load mode, with no sound and no save;
        // OpenDoor still requires the key.
        if (data != null)
        {
            if (data.IsClosed == false)
            {
                OpenDoor();
            }
        }
    }

    #region Animation

        private void StartAnimate()
        {
            // The crystal fades out over 0.2 s, then both halves slide for 0.3 s after a 0.2 s
            // delay.
            _closeCrystal.DOFade(0, 0.2f);
            _upDoorTransform.DOLocalMoveY(0.455f, 0.3f).SetDelay(0.2f);
            _downDoorTransform.DOLocalMoveY(-0.527f,0.3f).SetDelay(0.2f);
        }

        private void StartFlashAnimate()
        {
            // Sets the same final pose as StartAnimate, but instantly.
            _closeCrystal.color = new Color(0,0,0,0);
            _upDoorTransform.localPosition = new Vector3(_upDoorTransform.localPosition.x, 0.455f,0);
            _downDoorTransform.localPosition = new Vector3(_downDoorTransform.localPosition.x, -0.527f ,0);
        }

    #endregion

    private void OnDestroy()
    {
        DoorsController.Instance.Remove(this);
        MiniMapManager.Instance.RemoveItem(this.gameObject);
    }
}
