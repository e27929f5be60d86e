using UnityEngine.SceneManagement;
using UnityEngine;
using ArabicSupport;

/// <summary>
/// Has no members. It only serves as a component marker.
/// </summary>
public class MapGenerationInfo : MonoBehaviour
{
}
