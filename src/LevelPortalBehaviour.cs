using UnityEngine;

/// <summary>
/// The portal of a level, with the portal parts lying on the ground about it.
/// </summary>
public class LevelPortalBehaviour : Singleton<LevelPortalBehaviour>
{
    public GameObject[] PartsOnGround = new GameObject[0];

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }
}
