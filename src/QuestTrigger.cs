/*
 * Holds a reference to a canvas object and has no behaviour of its own.
 */
using MiriZa.SDK.ExEvent;
using UnityEngine;
using MiriZa.SDK.Extensions.IEnumerableExtensions;

public class QuestTrigger : MonoBehaviour {
    public GameObject Canvas;
}
