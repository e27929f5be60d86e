/*
 * Every 5 to 10 seconds from Awake, plays a random one-shot animation from notloopAnim on Spine
 * track 1, then reschedules itself.
 */
using System;
using UnityEngine;

using Spine.Unity;

public class OnGroundRandomAnimator : MonoBehaviour
{
    public SkeletonAnimation anim;
    public String[] notloopAnim;
    
    void Awake()
    {
        Invoke("PlayRandom",UnityEngine.Random.Range(5f, 10f));
    }

    void PlayRandom()
    {
        anim.state.SetAnimation(1, notloopAnim[UnityEngine.Random.Range(0, notloopAnim.Length)], false);
        Invoke("PlayRandom",UnityEngine.Random.Range(5f, 10f));
    }
}
