using UnityEngine;

/// <summary>
/// Marks a shop element that sells unlimited energy; such an element keeps its own content.
/// </summary>
public class UnlimEnergyBehaviour : MonoBehaviour
{
}
