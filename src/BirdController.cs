using UnityEngine;

/// <summary>
/// Holds the birds' animator controllers; GetAnimator gives one of them at random.
/// </summary>
public class BirdController : MonoBehaviour
{
    private static BirdController instance;

    public RuntimeAnimatorController[] animators = new RuntimeAnimatorController[0];

    void Awake()
    {
        instance = this;
    }

    public static RuntimeAnimatorController GetAnimator()
    {
        return instance.animators[Random.Range(0, instance.animators.Length)];
    }
}
