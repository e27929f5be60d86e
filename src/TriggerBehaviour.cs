/*
 * Forwards the player's entering and leaving this zone to a TopBlockController on Target, passing
 * this object's name so one listener can tell several zones apart.
 */
using UnityEngine;

public class TriggerBehaviour : MonoBehaviour
{
    public GameObject Target;
    private ITriggerListener Listener;

    private void Start()
    {
        // Without that component Listener stays null and the player's triggers are ignored.
        var triggerListener = Target.GetComponent<TopBlockController>();
        if (triggerListener != null)
            Listener = triggerListener;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject == PlayerController.Instance.gameObject)
            if (Listener != null)
                Listener.Triggered(this.name);
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject == PlayerController.Instance.gameObject)
            if (Listener != null)
                Listener.Detriggered(this.name);
    }
}
