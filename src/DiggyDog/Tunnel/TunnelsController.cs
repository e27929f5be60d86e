namespace DiggyDog.Tunnel
{
    /// <summary>
    /// The tunnels of the location: opening one costs tunnelOpenPrice crystals.
    /// </summary>
    public class TunnelsController : Singleton<TunnelsController>
    {
        public int tunnelOpenPrice;

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
        }

        public int GetTunnelOpenPrice()
        {
            return tunnelOpenPrice;
        }
    }
}
