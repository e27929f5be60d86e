/*
 * Lets code attach enter and exit callbacks to this collider. The fields are plain delegates, so
 * assigning one replaces any handler set before, and unset ones are skipped.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using SmartLocalization.Editor;
using SmartLocalization;

public class TriggerHelper : MonoBehaviour
{
    public Action<Collider2D> OnEnter;
    public Action<Collider2D> OnExit;

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (OnEnter != null)
        {
            OnEnter(coll);
        }
    }

    private void OnTriggerExit2D(Collider2D coll)
    {
        if (OnExit != null)
        {
            OnExit(coll);
        }
    }
}
