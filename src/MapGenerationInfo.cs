/*
 * Empty component with no fields or methods, used only as something to attach to a GameObject.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class MapGenerationInfo : MonoBehaviour
{
}
