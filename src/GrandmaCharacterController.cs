using Spine.Unity;
using UnityEngine;

/// <summary>
/// Grandma at home: she idles, jumps (on and on) while an award waits, or says a line and goes
/// back to idle. IsMoving is true in a frame in which she changed place.
/// </summary>
public class GrandmaCharacterController : Singleton<GrandmaCharacterController>
{
    public SkeletonAnimation anim;
    public string idle;
    public string jump;
    public string speak;

    private Vector3 lastPosition;

    public bool IsMoving { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        lastPosition = transform.position;
    }

    public void StartJump()
    {
        anim.state.SetAnimation(0, jump, true);
    }

    public void StartSpeak()
    {
        anim.state.SetAnimation(0, speak, false);
        anim.state.AddAnimation(0, idle, true, 0);
    }

    public void StartIdle()
    {
        anim.state.SetAnimation(0, idle, true);
    }

    void Update()
    {
        IsMoving = transform.position != lastPosition;
        lastPosition = transform.position;
    }
}
