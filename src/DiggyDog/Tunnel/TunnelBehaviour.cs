using UnityEngine;

namespace DiggyDog.Tunnel
{
    /// <summary>
    /// A tunnel between two places of the map, used with its TUNNEL world button: the first use
    /// opens it, each later one takes the player through to exit.
    /// </summary>
    public class TunnelBehaviour : MonoBehaviour
    {
        public Transform exit;
        public bool isOpen;

        public void OnProgressComplited()
        {
            if (!isOpen)
            {
                isOpen = true;
                return;
            }
            Singleton<PlayerController>.Instance.transform.position = exit.position;
        }
    }
}
