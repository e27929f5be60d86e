/*
 * Switches a GraphicRaycaster from two flags. The raycaster is enabled when either flag is true.
 * The object's own flag follows touch direction changes when DisableOnMove is set. The outside
 * flag is set through SetOutSideValue. For example, during a move with the outside flag false,
 * raycasts are off; if the outside flag is true, they stay on.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaycastDisabler : MonoBehaviour
{
    private GraphicRaycaster raycaster;
    public bool DefaultValue;
    public bool DisableOnMove;
    private bool outSideBool = true;
    private bool mySelfValue = true;
    
    public void Start()
    {
        if (raycaster == null)
        {
            raycaster = GetComponent<GraphicRaycaster>();
        }
    }
    
    private void OnEnable()
    {
        if (DisableOnMove)
            TouchBehaviour.Instance.OnDirectionChange += InstanceOnOnDirectionChange;
    }
    
    private void OnDisable()
    {
        if (DisableOnMove)
        {
            // Disabling restores the object's own flag to true, so the raycaster is not left off.
            SetRaycastValue(true);
            TouchBehaviour.Instance.OnDirectionChange -= InstanceOnOnDirectionChange;
        }
    }

    private void InstanceOnOnDirectionChange(Direction newDir, Direction oldDir)
    {
        // With DisableOnMove, its own flag is off while the touch holds a direction.
        SetRaycastValue(newDir == Direction.Undefined);
    }

    private void SetRaycastValue(bool value)
    {
        mySelfValue = value;
        UpdateValue();
    }

    public void SetOutSideValue(bool any)
    {
        // An unchanged outside value skips the update.
        if(outSideBool == any) return;
        outSideBool = any;
        UpdateValue();
    }

    private void UpdateValue()
    {
        // The raycaster is fetched here too, because UpdateValue can run before Start.
        if (raycaster == null)
        {
            raycaster = GetComponent<GraphicRaycaster>();
        }
        raycaster.enabled = mySelfValue || outSideBool;
    }
}
