namespace Stores.Shop
{
    /// <summary>
    /// The shop window, opened by the SHOP world button.
    /// </summary>
    public class NewShopController : AbstractWindow<NewShopController>
    {
        public NewShopController()
        {
            Instance = this;
        }

        protected override void ContinueShow()
        {
            gameObject.SetActive(true);
        }

        public override void Hide()
        {
            base.Hide();
            gameObject.SetActive(false);
            OnHide();
        }
    }
}
