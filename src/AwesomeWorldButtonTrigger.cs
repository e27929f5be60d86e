/*
 * A world button trigger whose CanOpen override returns false in every case, without consulting
 * the base check.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using SmartLocalization.Editor;
using SmartLocalization;

public class AwesomeWorldButtonTrigger : WorldButtonTrigger
{
    protected override bool CanOpen()
    {
        return false;
    }
}
