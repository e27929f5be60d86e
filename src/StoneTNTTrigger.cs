using UnityEngine;

[RequireComponent(typeof(DropStoneBehaviour))]
public class StoneTNTTrigger : WorldButtonTrigger
{
    private DropStoneBehaviour _dropStoneBehaviour;

    protected override void Awake()
    {
        base.Awake();
        _dropStoneBehaviour = GetComponent<DropStoneBehaviour>();
    }

    public override void ShowButton()
    {
        base.ShowButton();
        // After the base shows the button, it is set up for this stone and then offset by
        // buttonPosition.
        button.InitAsDropStoneButton(_dropStoneBehaviour);
        button.transform.position += buttonPosition;
    }

    protected override bool CanOpen()
    {
        // Also requires _dropStoneBehaviour.IsUnDestroy.
        return base.CanOpen() && _dropStoneBehaviour.IsUnDestroy;
    }
}
