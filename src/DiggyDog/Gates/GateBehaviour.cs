using UnityEngine;

namespace DiggyDog.Gates
{
    /// <summary>
    /// A gate under the ground, opened with its GATE world button: UseGate opens it and takes away
    /// the closed part that bars the way.
    /// </summary>
    public class GateBehaviour : MonoBehaviour
    {
        public GameObject closedPart;
        public bool isOpen;

        public void UseGate()
        {
            isOpen = true;
            closedPart.SetActive(false);
        }
    }
}
