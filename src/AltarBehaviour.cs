using UnityEngine;

/// <summary>
/// Marks an altar among the world objects; the mini-map draws its marker larger.
/// </summary>
public class AltarBehaviour : MonoBehaviour
{
}
