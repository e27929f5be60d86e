using UnityEngine;

/// <summary>
/// A MonoBehaviour with no behaviour.
/// </summary>
public class FixMonoBehaviour : MonoBehaviour
{
  // Use this for initialization
  void Start()
  {
  }

  // Update is called once per frame
  void Update()
  {
  }
}
