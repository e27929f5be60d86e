/*
 * Keeps the world button closed from a fixed game version onward; below it, the base rule decides.
 */
using Assets.Scripts.Engine;
using UnityEngine;

public class AchievementTrigger : WorldButtonTrigger
{
    protected override bool CanOpen()
    {
        if (DBController.Instance.GetGameVersion() >= 2284)
            return false;

        return base.CanOpen();
    }
}
