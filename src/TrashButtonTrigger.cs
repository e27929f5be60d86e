/*
 * A world button trigger that refuses to open while the bag is empty, checking that before the
 * base conditions; the constructor stores the most recently built instance in a static field.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using SmartLocalization.Editor;
using SmartLocalization;

public class TrashButtonTrigger : WorldButtonTrigger
{
    public static TrashButtonTrigger instance;

    public TrashButtonTrigger()
    {
        instance = this;
    }

    protected override bool CanOpen()
    {
        if (!BagController.Instance.HaveItems())
            return false;

        return base.CanOpen();
    }
}
