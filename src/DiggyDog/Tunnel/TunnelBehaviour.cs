using UnityEngine;

namespace DiggyDog.Tunnel
{
    /// <summary>
    /// A tunnel between two places of the map, used with its TUNNEL world button: the first use
    /// opens it for the tunnel price in crystals (parameter 100; short of it, the tunnel stays
    /// shut), each later one takes the player through to exit.
    /// </summary>
    public class TunnelBehaviour : MonoBehaviour
    {
        public Transform exit;
        public bool isOpen;

        public void OnProgressComplited()
        {
            if (!isOpen)
            {
                int price = TunnelsController.Instance.GetTunnelOpenPrice();
                DBParametrData crystals = Singleton<DBController>.Instance.GetParamData(100, 0);
                if ((crystals == null ? CrystalController.DefaultValue : crystals.IntValue) < price)
                    return;
                Singleton<CrystalController>.Instance.AddCrystals(-price);
                isOpen = true;
                return;
            }
            Singleton<PlayerController>.Instance.transform.position = exit.position;
        }
    }
}
