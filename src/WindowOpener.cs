/*
 * Raises the ShowWindow UI event with the window name set on this object.
 */
using UnityEngine;

public class WindowOpener : MonoBehaviour {
    public string window;
    
    public void Open()
    {
        UIEvents.ShowWindow.Call(window);
    }

}
