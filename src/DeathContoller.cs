using System;
using UnityEngine;

/// <summary>
/// The dog's life. Die (health gone, or by force) stops the dog and raises onDeath and
/// DogEvents.OnDeath. After respawnSeconds, or at once by InstantRessurect, the dog comes back
/// at respawnPoint (DogEvents.OnRevive); InstantRessurect also heals the dog fully.
/// </summary>
public class DeathContoller : Singleton<DeathContoller>
{
    public static event Action onDeath;

    public Transform respawnPoint;
    public float respawnSeconds = 60f;

    private float _respawnTime;

    public bool IsAlive { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        IsAlive = true;
    }

    void Update()
    {
        if (!IsAlive && Time.time >= _respawnTime)
            InstantRessurect();
    }

    public void Die(bool force = false)
    {
        if (!IsAlive)
            return;
        IsAlive = false;
        PlayerController.IsForceDie = force;
        _respawnTime = Time.time + respawnSeconds;
        DogBehaviour.instance.JustStopDog();
        if (onDeath != null)
            onDeath();
        DogEvents.OnDeath.Call();
    }

    /// <summary>Seconds left until the dog comes back; 0 while it lives.</summary>
    public int GetRespTime()
    {
        return IsAlive ? 0 : Mathf.CeilToInt(Mathf.Max(0, _respawnTime - Time.time));
    }

    public void InstantRessurect()
    {
        bool wasDead = !IsAlive;
        IsAlive = true;
        PlayerController.IsForceDie = false;
        HealthController health = Singleton<HealthController>.Instance;
        health.Value = health.Upgrader.GetMaxValue();
        if (!wasDead)
            return;
        DogBehaviour.instance.transform.position = respawnPoint.position;
        DogEvents.OnRevive.Call();
        IngameTutorial.TryStartNewTutorial();
    }
}
