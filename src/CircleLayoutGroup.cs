using UnityEngine;

/// <summary>
/// While enabled, lays its active children out evenly on a circle of radius around its centre,
/// the first at the top and the rest clockwise.
/// </summary>
public class CircleLayoutGroup : MonoBehaviour
{
    public float radius = 150f;

    void LateUpdate()
    {
        int count = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeSelf)
            {
                count++;
            }
        }

        int index = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            float angle = Mathf.PI / 2 - 2 * Mathf.PI * index / count;
            child.localPosition = new Vector3(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius, 0);
            index++;
        }
    }
}
