using UnityEngine;

/// <summary>
/// A stone in the ground, placed by StonesController. One that IsUnDestroy cannot be dug away;
/// only TNT (its STONE_TNT world button) breaks it. Explode frees its cell and removes it.
/// </summary>
public class DropStoneBehaviour : MonoBehaviour
{
    public bool IsUnDestroy;
    public DBDataStone data;

    public void Explode()
    {
        FilledBlockController block = MapController.getBC(transform.position) as FilledBlockController;
        if (block != null)
        {
            block.ContainType = ContainObjectType.None;
            MapController.Instance.ExplodeZone(0, transform.position, false, false, null, false, false, false, true);
        }
        Singleton<DBController>.Instance.AddToDeletableList(data);
        Destroy(gameObject);
    }
}
