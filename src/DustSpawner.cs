/*
 * Pools dust objects. SpawnDust reuses the first inactive pooled object, or instantiates a new one
 * and adds it to the list, then places it, scales it and activates it. Instance is set in Awake
 * for global access.
 */
using UnityEngine;

public class DustSpawner : MonoBehaviour {

    public static DustSpawner Instance;
    public GameObject Prefab;
    public System.Collections.Generic.List<GameObject> gos = new System.Collections.Generic.List<GameObject>();

    private void Awake()
    {
        Instance = this;
    }

    public void SpawnDust(Vector3 pos)
    {
        var go = GetDust();
        go.transform.position = pos;
        go.transform.localScale = new Vector3(0.35f,0.35f,0.2f);
        go.SetActive(true);
    }

    GameObject GetDust()
    {
        GameObject go = null;
        foreach (var t in gos)
        {
            // An object counts as free once it is inactive in the hierarchy; the list only grows.
            if (!t.activeInHierarchy)
            {
                go = t;
                break;
            }

        }
        if (go == null)
        {
            go = Instantiate(Prefab);
            gos.Add(go);

            return go;
        }

        return go;
    }

}
