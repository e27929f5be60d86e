/*
 * Opens the linked door when the player enters its trigger. If the door is still closed, it shows
 * the key cloud for it, and leaving the trigger while the door is closed hides the cloud.
 */
using UnityEngine;

public class DoorTrigger : MonoBehaviour
{
    [SerializeField] private DoorBehaviour _doorBehaviour;

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.GetComponent<PlayerController>() != null)
        {
            _doorBehaviour.OpenDoor(false);
        }

        if (_doorBehaviour.IsClose())
        {
            DoorsController.Instance.ShowDoorCloud(_doorBehaviour);
        }
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        if (_doorBehaviour.IsClose())
        {
            DoorsController.Instance.HideDoorCloud();
        }
    }
}
