/*
 * Fills one shop row from its item: the icon with its aspect ratio, the name, the crystal count
 * and the store price. The price is set once, as soon as the store controller has products. A row
 * with an action timer shows only while 24 hours have not passed since the saved
 * "action_first_launch" time and the action item is unbought; otherwise it deactivates. Update
 * starts the countdown coroutine whenever Init or OnDisable has set startingTimer, so the timer
 * restarts after the row is re-enabled. Buy sends the item to the main-menu popup when no
 * inventory controller exists, and otherwise to the inventory controller with an animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.UI;

public class DonatWindowElement : MonoBehaviour
{
    private const int ACTION_HOURS = 24;

    public AbstractItem item;

    public Image icon;
    public Image currency;

    public AspectRatioFitter icon_fitter;
    public AspectRatioFitter currency_fitter;

    public Animator animator;
    public Text lbl_name;
    public Text lbl_price;
    public Text lbl_descr;
    public Button elementButtonOpened;

    public float heightInCloseState;
    public float heightInOpenedState;
    public LayoutElement layoutElement;

    public UnlimEnergyBehaviour customUnlimEnergy;

    private LocalizedText lbl_name_loc;
    private LocalizedText lbl_price_loc;
    private LocalizedText lbl_descr_loc;

    [SerializeField] private Text _actionTimer;
    private bool startingTimer;

    private bool opened = false;

    public Sprite crystallSprite;
    public Sprite readSprite;

    private bool wasSounded = false;
    public float soundYPos;
    private float lastPos = 0f;

    public List<GameObject> hideObjects;
    private bool hided = false;
    private bool _issetBilling;
    private LocalizedText price_loc;

    void Start()
    {
        Init();
    }

    public void Init()
    {
        Init(item);
    }

    public void Init(AbstractItem item)
    {
        this.item = item;
        // A null item, or a row with a custom unlimited-energy behaviour, skips all filling.
        if (this.item == null || customUnlimEnergy != null)
        {
            return;
        }

        if (icon != null)
        {
            icon.sprite = item.GetIcon();
            // Keeps the icon's width-to-height ratio; for example, sprite bounds of 2 by 1 give 2.
            icon_fitter.aspectRatio = icon.sprite.bounds.size.x / icon.sprite.bounds.size.y;
        }

        if (lbl_name != null)
        {
            lbl_name.text = item.GetName();
            if (lbl_name_loc == null)
            {
                lbl_name_loc = lbl_name.GetComponent<LocalizedText>();
            }

            lbl_name_loc.CheckRT();
        }

        if (lbl_descr != null)
        {
            // The description shows the crystal amount, so the item here is expected to be a
            // CrystalsAsGoods.
            var goodsCount = (item as CrystalsAsGoods).money;
            lbl_descr.text = goodsCount.ToString();
        }

        // The price is fetched once per row. _issetBilling stays false until the store controller
        // and its products exist, so later Init calls retry.
        if(!_issetBilling && Purchaser.m_StoreController!=null && Purchaser.m_StoreController.products != null)
        {
            SetBillingInfo(Purchaser.m_StoreController.products.WithID(item.storeID));
            _issetBilling = true;
        }

        if (_actionTimer != null)
        {
            if (PlayerPrefs.HasKey("action_first_launch"))
            {
                // The stored value is a DateTime binary. The row stays only if fewer than 86400
                // seconds have passed since that time and "buy_action_good" is unset.
                if ((UnbiasedTime.UtcNow() - DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("action_first_launch")))).TotalSeconds < (ACTION_HOURS * 60 * 60) && (!PlayerPrefs.HasKey("buy_action_good")))
                {
                    startingTimer = true;
                }
                else
                {
                    StopAllCoroutines();
                    gameObject.SetActive(false);
                    startingTimer = false;
                }
            }
            else
            {
                // With no first-launch time saved there is no action, so the row is hidden.
                StopAllCoroutines();
                gameObject.SetActive(false);
                startingTimer = false;
            }
        }
    }

   
    public void Buy()
    {
        if(InventoryItemsController.Instance == null)
        {
            DogsChoiser.Instance.DonatPopupMainMenuScript.BuyItem(item);
        }
        else
        {
            // Replays the buy animation from its start, picking the opened or closed variant.
            animator.Play(opened ? "BuyOpen" : "BuyClose", 0, 0);
            InventoryItemsController.Instance.BuyItem(item, true);
        }
    }
    public void SetBillingInfo(UnityEngine.Purchasing.Product regProducts)
    {
        string billingPrice = BillingController.GetPrice(regProducts.definition.id);
        
        lbl_price.text = billingPrice;
    }

    public void SetBillingInfo(AmazonApi.BillingProdict regProducts)
    {
        lbl_price.text = regProducts.price;
    }

    public void SetBillingInfo(com.dataeye.apptutti.supersdk.BillingProducts regProducts)
    {
        lbl_price.text = regProducts.price + "";
    }
    public void SetBillingInfo(Purchaser.IAPItemEntry regProducts)
    {
        lbl_price.text = regProducts.MarketPriceAndCurrency;
    }
    void Update()
    {
        if (startingTimer)
        {
            // Clears the flag before starting, so each request starts only one coroutine.
            startingTimer = false;
            StartCoroutine(ActionTimer());
        }
    }

    private void OnDisable()
    {
        if (_actionTimer != null)
        {
            // Requests a fresh countdown. Update only runs again once the row is re-enabled,
            // because a disabled object's coroutines stop.
            startingTimer = true;
        }
    }

    IEnumerator ActionTimer()
    {
        // The end time is the saved start time plus ACTION_HOURS.
        DateTime endActionTime = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("action_first_launch")));
        endActionTime = endActionTime.AddHours(ACTION_HOURS);
        while (true)
        {
            if (UnbiasedTime.UtcNow() > endActionTime)
            {
                gameObject.SetActive(false);
                yield break;
            }
            var diffTime = endActionTime - UnbiasedTime.UtcNow();
            var secS = diffTime.Seconds.ToString();
            var minS = diffTime.Minutes.ToString();
            // Zero-pads to two digits, so 7 becomes "07".
            if (secS.Length < 2)
            {
                secS = "0" + secS;
            }
            if (minS.Length < 2)
            {
                minS = "0" + minS;
            }
            if (_actionTimer != null)
            {
                // Leading zero parts are dropped: 1 h 5 m 7 s shows "1:05:07", 0 h 5 m 7 s shows
                // "05:07", and 7 s alone shows "07".
                _actionTimer.text = (diffTime.Hours != 0 ? diffTime.Hours + ":" : String.Empty) +(diffTime.Hours != 0 || diffTime.Minutes != 0 ? minS + ":" : String.Empty) + secS;
            }

            // A real-time wait keeps ticking whatever Time.timeScale is set to.
            yield return new WaitForSecondsRealtime(1);
        }
    }
}
