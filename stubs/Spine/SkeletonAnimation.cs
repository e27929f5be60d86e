// Replacement for Spine.Unity.SkeletonAnimation, written from its callers: a skeleton component.
namespace Spine.Unity
{
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
    }
}
