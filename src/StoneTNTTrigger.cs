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
        // After the base shows the button (offset by buttonPosition), it is set up for this stone.
        button.InitAsDropStoneButton(_dropStoneBehaviour);
    }

    protected override bool CanOpen()
    {
        // Also requires _dropStoneBehaviour.IsUnDestroy.
        return base.CanOpen() && _dropStoneBehaviour.IsUnDestroy;
    }
}
