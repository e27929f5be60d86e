using DiggyDog.Gates;
using MiriZa.SDK.ExEvent;
using UnityEngine;

/// <summary>
/// A zone in the world with a context button. When the dog enters and CanOpen allows, the button
/// is set up for this zone's type and shown at the zone, shifted by buttonPosition; it hides when
/// the dog leaves. A timer button shows the time of timerSource (an ITimerSource); a zone on a
/// chest or a gate hands it to the button.
/// </summary>
public class WorldButtonTrigger : EventBehaviour
{
    public WorldButtonsTypes type;
    public WorldButton button;
    public bool timerButton;
    public MonoBehaviour timerSource;
    public Vector3 buttonPosition;
    protected bool wasTriggered;
    bool shown;

    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        wasTriggered = true;
        if (CanOpen())
            ShowButton();
    }

    public virtual void OnTriggerExit2D(Collider2D other)
    {
        wasTriggered = false;
        HideButton();
    }

    public virtual void ShowButton()
    {
        shown = true;
        button.gameObject.SetActive(true);
        button.transform.position = transform.position + buttonPosition;
        if (timerButton)
            button.InitAsTimer(type, (ITimerSource)timerSource);
        else
            button.Init(type);
        // The chest or gate of this zone, if any, is what the button opens.
        button.InitAsChest(GetComponent<ChestBehaviour>());
        button.InitAsGateButton(GetComponent<GateBehaviour>());
        button.Show();
    }

    public void HideButton()
    {
        if (!shown)
            return;
        shown = false;
        button.Hide();
    }

    protected virtual bool CanOpen()
    {
        return true;
    }
}
