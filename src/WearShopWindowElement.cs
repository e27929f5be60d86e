using UnityEngine;

/// <summary>
/// One wear's row in the wear shop window; the scene tutorial points its arrow at it.
/// </summary>
public class WearShopWindowElement : MonoBehaviour
{
}
