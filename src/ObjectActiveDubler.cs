/*
 * Mirrors this object's active state onto target on enable, disable and Start.
 */
using UnityEngine;

public class ObjectActiveDubler : MonoBehaviour
{
    public GameObject target;

    private void Start()
    {
        target.SetActive(gameObject.activeInHierarchy);
    }

    private void OnEnable()
    {
        target.SetActive(true);
    }

    private void OnDisable()
    {
        target.SetActive(false);
    }
}
