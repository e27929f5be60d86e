namespace komposter
{
    /// <summary>
    /// The wear shop window, opened from the kennel's wear sticker.
    /// </summary>
    public class WearShopController : PlainWindow<WearShopController>
    {
        public WearShopController()
        {
            Instance = this;
        }
    }
}
