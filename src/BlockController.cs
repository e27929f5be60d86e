using UnityEngine;

/// <summary>
/// One cell of the map. An empty cell has been dug or blown away; a cell that can be dug is a
/// ground block with nothing in it. IsTopDoor marks the cell the dog goes down through from the
/// surface.
/// </summary>
public class BlockController : MonoBehaviour
{
    public bool IsEmpty;
    public bool IsTopDoor;

    public virtual bool IsDigable
    {
        get { return !IsEmpty; }
    }
}
