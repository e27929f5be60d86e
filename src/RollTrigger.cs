/*
 * Opens only when the base world button check passes and the roll controller reports that it was
 * opened.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using SmartLocalization.Editor;
using SmartLocalization;

public class RollTrigger : WorldButtonTrigger
{
    protected override bool CanOpen()
    {
        return base.CanOpen() && RollController.instance.wasOpened;
    }
}
