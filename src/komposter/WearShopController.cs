namespace komposter
{
    /// <summary>
    /// The wear shop window, opened from the kennel's wear sticker.
    /// </summary>
    public class WearShopController : AbstractWindow<WearShopController>
    {
        public WearShopController()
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
