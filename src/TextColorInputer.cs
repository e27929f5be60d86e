/*
 * Copies color onto the text mesh whenever it differs from the last applied value, so an edit
 * takes effect on the next frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextColorInputer : MonoBehaviour {

    public TextMesh text;
    public Color color;
    private Color oldColor;

    void Update () 
    {
	    if (oldColor != color)
        {
            oldColor = color;
            text.color = color;
        }
	}
}
