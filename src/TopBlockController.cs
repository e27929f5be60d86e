using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A surface block with triggers around it (TriggerBehaviour): while the player is in any of
/// them, its cover is hidden so the dog is seen passing; it comes back when the player has left
/// them all.
/// </summary>
public class TopBlockController : MonoBehaviour, ITriggerListener
{
    public GameObject cover;
    readonly HashSet<string> _triggered = new HashSet<string>();

    public void Triggered(string id)
    {
        _triggered.Add(id);
        cover.SetActive(false);
    }

    public void Detriggered(string id)
    {
        _triggered.Remove(id);
        cover.SetActive(_triggered.Count == 0);
    }
}
