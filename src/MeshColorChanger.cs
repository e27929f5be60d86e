/*
 * Fades a text mesh's color from start to end over a set number of seconds in a coroutine;
 * enabling the object resets it to the start color.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MeshColorChanger : MonoBehaviour
{
    public TextMesh mesh;

    public Color startColor;
    public Color endColor;

    public float time;

    public void StartToEndColor()
    {
        StartCoroutine(MainCoroutin(startColor, endColor, time));
    }

    void OnEnable()
    {
        mesh.color = startColor;
    }

    IEnumerator MainCoroutin(Color startColor, Color endColor, float time)
    {
        float t = 0;
        while(t < 1)
        {
            // Color.Lerp clamps t, so the last step lands exactly on endColor; a time of zero
            // makes t infinite and jumps there in one frame.
            t += Time.deltaTime / time;
            mesh.color = Color.Lerp(startColor, endColor, t);
            yield return null;
        }
    }
}
