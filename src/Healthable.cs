using UnityEngine;

/// <summary>
/// Put on the dog: whatever hurts or heals it (danger doors, spiked blocks) changes its health
/// here.
/// </summary>
public class Healthable : MonoBehaviour
{
    public void AddHealth(float value)
    {
        Singleton<HealthController>.Instance.Value += value;
    }
}
