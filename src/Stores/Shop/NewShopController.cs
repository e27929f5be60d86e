namespace Stores.Shop
{
    /// <summary>
    /// The shop window, opened by the SHOP world button.
    /// </summary>
    public class NewShopController : PlainWindow<NewShopController>
    {
        public NewShopController()
        {
            Instance = this;
        }
    }
}
