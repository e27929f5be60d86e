/*
 * While changeTimescale is on, forces Time.timeScale to timeScale every frame; turning it off
 * leaves the last value in place.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeLord : MonoBehaviour {

    public float timeScale;
    public bool changeTimescale = false;

    void Update () 
    {
        if(!changeTimescale)
        {
            return;
        }
        
        Time.timeScale = timeScale;
    }
}
