/*
 * Holds serialized SkeletonAnimation and FixSpineSlotsType references; its Start does nothing.
 */
using UnityEngine;
using Spine.Unity;

public class FixSpineSlots : MonoBehaviour
{
  [SerializeField]
  private SkeletonAnimation _skeletonAnimation;
  [SerializeField]
  private FixSpineSlotsType _type;

  void Start () {
  }
}
