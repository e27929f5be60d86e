/*
 * Opens only when the base check passes and the game version reported by the database controller
 * is below 2284.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using SmartLocalization.Editor;
using SmartLocalization;

// ReSharper disable once InconsistentNaming
public class TopChestTrigger : WorldButtonTrigger 
{
    protected override bool CanOpen()
    {
        return base.CanOpen() && DBController.Instance.GetGameVersion() < 2284;
    }
}
