using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The depth meter: shows the row the dog is on, 0 at the top row of the ground, negative below
/// it and positive above it.
/// </summary>
public class DepthMeter : MonoBehaviour
{
    public Text depthText;

    private int _shown = int.MinValue;

    public static int GetVisibleDepth()
    {
        return Mathf.RoundToInt(DogBehaviour.DOG_POS_IN_CURRENT_FRAME.y);
    }

    void Update()
    {
        int depth = GetVisibleDepth();
        if (depth == _shown)
            return;
        _shown = depth;
        depthText.text = depth.ToString();
    }
}
