/*
 * Handles a memory warning by logging its text as an error and unloading unused assets.
 */
using UnityEngine;

public class MemoryController : MonoBehaviour
{
    public int secondsWait;

    public void ReceivedMemoryWarning(string message)
    {
        Debug.LogError("ReceivedMemoryWarning " + message + ".Clean assets!");
        Resources.UnloadUnusedAssets();
    }
}
