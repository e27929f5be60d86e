/*
 * After the base class shows the world button, sets it up for the tunnel on the same object, as an
 * Open button with a price or as a GoIn button.
 */
using DiggyDog.Tunnel;
using UnityEngine;

[RequireComponent(typeof(TunnelBehaviour))]
public class TunnelButtonTrigger : WorldButtonTrigger
{
    TunnelBehaviour tunnel;

    void Start()
    {
        tunnel = GetComponent<TunnelBehaviour>();
    }

    public override void ShowButton()
    {
        base.ShowButton();
        button.InitAsTunnelButton(tunnel);
    }

    protected override bool CanOpen()
    {
        return base.CanOpen();
    }
}
