using UnityEngine;

namespace Assets.Scripts.Engine
{
    /// <summary>
    /// The bag panel. Hide closes it (with the bag's close sound unless withoutSound), turns off
    /// the full-screen click catcher and raises NewBagEvents.OnHidewBagPanel.
    /// </summary>
    public class NewBagPanel : Singleton<NewBagPanel>
    {
        protected override void Awake()
        {
            base.Awake();
            Instance = this;
        }

        public void Hide(bool withoutSound)
        {
            if (!gameObject.activeSelf)
            {
                return;
            }
            if (!withoutSound)
            {
                SoundsController.instance.PlaySoundUI(AudioTypes.INVENTORY_CLOSE);
            }
            gameObject.SetActive(false);
            Singleton<BagScreenClickhandler>.Instance.SetActive(false);
            NewBagEvents.OnHidewBagPanel.Call();
        }
    }
}
