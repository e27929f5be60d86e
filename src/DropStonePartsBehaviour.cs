/*
 * Waits 3 seconds, fades every part sprite from opaque to transparent, then destroys the object.
 * Pausing the app destroys it at once.
 */
using System.Collections;
using UnityEngine;

public class DropStonePartsBehaviour : MonoBehaviour {
    public SpriteRenderer[] partSr;
    void OnEnable()
    {

        StartCoroutine(Fade());

    }
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            StopAllCoroutines();
            Destroy(this.gameObject);
        }
    }

    IEnumerator Fade()
    {
        yield return new WaitForSeconds(3);
        float time = 0;
        Color color = Color.white;
        while (true)
        {

            if (time > 1.0f) break;
            yield return new WaitForFixedUpdate();
            // Lerp maps time 0..1 onto alpha 1..0, so a time of 0.25 gives alpha 0.75; the loop
            // ends once time exceeds 1.
            color.a = Mathf.Lerp(1.0f, 0.0f, time);
            foreach (var s in partSr)
            {
                s.color = color;
            }
            time += Time.deltaTime;
        }
        Destroy(gameObject);

    }

}
