using UnityEngine;

/// <summary>
/// A box of a level, with its saved record (kind, and whether it still lies in the ground).
/// </summary>
public class BoxBehaviour : MonoBehaviour
{
    public DBDataBox data;
}
