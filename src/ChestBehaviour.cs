using UnityEngine;

/// <summary>
/// An underground chest. Opened (through its world button), it drops its items where it stands
/// and is gone.
/// </summary>
public class ChestBehaviour : MonoBehaviour
{
    public ItemBehaviour[] items;

    private bool _opened;

    public string ItemGUIDString
    {
        get
        {
            GuidForObject guid = GetComponent<GuidForObject>();
            return guid != null ? guid.ItemGUIDString : null;
        }
    }

    public void StartOpen()
    {
        if (_opened)
        {
            return;
        }
        _opened = true;
        SpawnObjects();
        Destroy(gameObject);
    }

    protected virtual void SpawnObjects()
    {
        foreach (ItemBehaviour item in items)
        {
            Singleton<ItemsController>.Instance.SpawnFreeItem(item.ItemGUIDString, transform.position, 1);
        }
    }
}
