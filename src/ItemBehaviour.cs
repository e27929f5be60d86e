using UnityEngine;

/// <summary>
/// An item lying in the world: a location item (iteminside) or a usable item (useableItem), drawn
/// by its SpriteRenderer. Spawned and listed by ItemsController.
/// </summary>
public class ItemBehaviour : MonoBehaviour
{
    public SpriteRenderer SpriteRenderer;
    public LocationItemData iteminside;
    public AbstractItem useableItem;

    /// <summary>
    /// The GUID of the usable item it carries, else that of its own prefab.
    /// </summary>
    public string ItemGUIDString
    {
        get
        {
            if (useableItem != null)
            {
                return useableItem.ItemGUIDString;
            }
            GuidForObject guid = GetComponent<GuidForObject>();
            return guid != null ? guid.ItemGUIDString : null;
        }
    }
}
