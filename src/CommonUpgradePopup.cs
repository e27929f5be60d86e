/*
 * A popup that upgrades all upgradable stats (food, fear, bag, health, light) at once for one
 * combined price. GetMode builds a flag set of the upgraders that can still upgrade. The price is
 * the sum of their prices, and the progress bar shows the lowest level among all five. Init lays
 * out a slot per upgradable stat across two rows and refreshes the price or "max" label. Upgrade
 * re-reads these values after each purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommonUpgradePopup : AbstractWindow<CommonUpgradePopup>
{
    public System.Collections.Generic.List<Animation> progressAnimations;
    public GameObject FoodSlot;
    public GameObject FearSlot;
    public GameObject BagSlot; 
    public GameObject HealthSlot; 
    public GameObject EyeSlot;
    public Transform[] horyzontals;
    public Transform parentForDisabled;

    public Animation windowAnimator;
    public Animation closeButtonAnimator;

    public Text priceText;

    public GameObject button;
    public GameObject maxText;

    /// <summary>
    /// Flag values start at bit 1, so a zero mode means no stat can be upgraded. UpdatePrice relies
    /// on this.
    /// </summary>
    [System.Flags]
    private enum Modes
     {
         FOOD = 1 << 1,  // 2
         FEAR = 1 << 2,  // 4
         BAG = 1 << 3,   // 8
         HEALTH = 1 << 4,// 16
         EYE = 1 << 5    // 32
     }

    public CommonUpgradePopup()
    {
        Instance = this;
    }

    /// <summary>
    /// Turns on the first val bar segments and turns off the rest. When anim is set, it plays "In"
    /// on the last active segment. For val = 3 with 5 segments, segments 0 to 2 show, segment 2
    /// animates, and segments 3 and 4 hide. Values above the segment count are clipped.
    /// </summary>
    private void ProgressBarSetValue(int val, bool anim)
    {
        for (int i = 0; i < val; i++)
        {
            if (progressAnimations.Count <= i || i < 0) continue;
            progressAnimations[i].gameObject.SetActive(true);
            if (i == val - 1 && anim)
            {
                
                progressAnimations[i].Play("In");
                progressAnimations[i].Sample();
            }
        }

        for (int i = val; i < progressAnimations.Count; i++)
        {
            if (progressAnimations.Count <= i || i < 0) continue;
            progressAnimations[i].gameObject.SetActive(false);

        }
    }

    public override void Hide()
    {
        base.Hide();
        
        windowAnimator.Play("Out");
        closeButtonAnimator.Play("Out");
    }

    public void Idle()
    {
        windowAnimator.Play("Idle");
    }

    public void OnHideWindow()
    {
        OnHide();
    }

    /// <summary>
    /// Deactivates the window before the base hide logic, then lets MultipleTrigger open whatever
    /// was waiting for this window to close.
    /// </summary>
    public override void OnHide()
    {
        gameObject.SetActive(false);
        base.OnHide();
        MultipleTrigger.Instance.TryOpenAfterWindow();
    }

    /// <summary>
    /// Disables every slot first, so the enabled slots refill the rows from the start in a fixed
    /// order.
    /// </summary>
    void Init(Modes mode, int level)
    {
        DisableAll();
        if ((mode & Modes.FOOD) == Modes.FOOD)  SetActiveSlot(this.FoodSlot, true);
        if ((mode & Modes.FEAR) == Modes.FEAR)  SetActiveSlot(this.FearSlot, true);
        if ((mode & Modes.BAG) == Modes.BAG)    SetActiveSlot(this.BagSlot, true);
        if ((mode & Modes.HEALTH) == Modes.HEALTH) SetActiveSlot(this.HealthSlot, true);
        if ((mode & Modes.EYE) == Modes.EYE)       SetActiveSlot(this.EyeSlot, true);
        ProgressBarSetValue(level, false);
        UpdatePrice();
    }

    private void DisableAll()
    {
        SetActiveSlot(this.FoodSlot, false);
        SetActiveSlot(this.FearSlot, false);
        SetActiveSlot(this.BagSlot, false);
        SetActiveSlot(this.HealthSlot, false);
        SetActiveSlot(this.EyeSlot, false);
    }

    /// <summary>
    /// A disabled slot is parked under parentForDisabled, and its former row is hidden once it has
    /// no children left. An enabled slot is moved into the next free row, and that row is made
    /// visible.
    /// </summary>
    void SetActiveSlot(GameObject go, bool value)
    {
        if (!value)
        {
            go.SetActive(false);
            var tr = go.transform.parent;
            go.transform.SetParent(parentForDisabled);
            if (tr.childCount == 0) tr.gameObject.SetActive(false);
        }
        else
        {
            go.SetActive(true);
            go.transform.SetParent(GetParentForNextSlot());
            go.transform.parent.gameObject.SetActive(true);
            go.transform.localScale = Vector3.one;
        }
    }

    Transform GetParentForNextSlot()
    {
        // The first row holds at most three slots, then the rest go to the second row. With all
        // five stats upgradable, Food, Fear and Bag fill row 0, and Health and Eye fill row 1.
        return horyzontals[0].childCount >= 3 ? horyzontals[1] : horyzontals[0];
    }

    protected override void ContinueShow()
    {
        gameObject.SetActive(true);
        windowAnimator.Play("In");
        closeButtonAnimator.Play("In");
    }

    /// <summary>
    /// When money is short, it shows the not-enough-gold alert with Upgrade itself as the callback.
    /// Otherwise it upgrades each flagged stat once. It then recomputes the mode and lowest level,
    /// because upgrades may push some stats to their cap.
    /// </summary>
    public void Upgrade()
    {
        Modes mode = GetMode();
        int price = GetUpgradePrice(mode);
        if (MoneyController.Instance.Money < price) UniversalAlertWindow.instance.ShowAndInitAsNotGold(price, Upgrade);
        else
        {
            SoundsController.instance.PlaySoundUI(AudioTypes.MEDAL_GET);
            if ((mode & Modes.FOOD) == Modes.FOOD) FoodController.Instance.Upgrader.Upgrade();
            if ((mode & Modes.FEAR) == Modes.FEAR) ScareController.Instance.Upgrader.Upgrade();
            if ((mode & Modes.BAG) == Modes.BAG) BagController.Instance.Upgrader.Upgrade();
            if ((mode & Modes.HEALTH) == Modes.HEALTH) HealthController.Instance.Upgrader.Upgrade();
            if ((mode & Modes.EYE) == Modes.EYE) LightController.Instance.Upgrader.Upgrade();
            // Animates the newly reached segment. The following Init sets the same value without
            // animation, so the segments stay on.
            ProgressBarSetValue(GetMinLevel(), true);
            mode = GetMode();
            Init(mode, GetMinLevel());
        }
    }

    void UpdatePrice()
    {
        // With no flag set, every stat is maxed. The buy button and price are hidden, and the max
        // label is shown.
        if ((int) GetMode() > 0)
        {
            priceText.text = GetUpgradePrice().ToString();
            priceText.gameObject.SetActive(true);
            button.SetActive(true);
            maxText.SetActive(false);
        }
        else
        {
            button.SetActive(false);
            priceText.gameObject.SetActive(false);
            maxText.SetActive(true);
        }
        
    }

    static Modes GetMode()
    {
        Modes mode = 0;
        if (FoodController.Instance.Upgrader.CanUpgrade()) mode |= Modes.FOOD;
        if (ScareController.Instance.Upgrader.CanUpgrade()) mode |= Modes.FEAR;
        if (BagController.Instance.Upgrader.CanUpgrade()) mode |= Modes.BAG;
        if (HealthController.Instance.Upgrader.CanUpgrade()) mode |= Modes.HEALTH;
        if (LightController.Instance.Upgrader.CanUpgrade()) mode |= Modes.EYE;
        return mode;
    }

    /// <summary>
    /// Starts at int.MaxValue so the first level always replaces it. For levels 3, 2, 4, 2 and 5,
    /// the result is 2.
    /// </summary>
    static int GetMinLevel()
    {
        int val = int.MaxValue;
        if (FoodController.Instance.Upgrader.GetUpgradeLevel() < val) val = FoodController.Instance.Upgrader.GetUpgradeLevel();
        if (ScareController.Instance.Upgrader.GetUpgradeLevel() < val) val = ScareController.Instance.Upgrader.GetUpgradeLevel();
        if (BagController.Instance.Upgrader.GetUpgradeLevel() < val) val = BagController.Instance.Upgrader.GetUpgradeLevel();
        if (HealthController.Instance.Upgrader.GetUpgradeLevel() < val) val = HealthController.Instance.Upgrader.GetUpgradeLevel();
        if (LightController.Instance.Upgrader.GetUpgradeLevel() < val) val = LightController.Instance.Upgrader.GetUpgradeLevel();
        return val;
    }

    public static int GetUpgradePrice()
    {
        return GetUpgradePrice(GetMode());
    }

    /// <summary>
    /// Sums the prices of only the flagged stats. For example, if only FOOD and EYE are set, it
    /// returns the food price plus the light price.
    /// </summary>
    static int GetUpgradePrice(Modes mode)
    {
        int val = 0;
        if ((mode & Modes.FOOD) == Modes.FOOD) val += FoodController.Instance.Upgrader.GetPrice();
        if ((mode & Modes.FEAR) == Modes.FEAR) val += ScareController.Instance.Upgrader.GetPrice();
        if ((mode & Modes.BAG) == Modes.BAG) val += BagController.Instance.Upgrader.GetPrice();
        if ((mode & Modes.HEALTH) == Modes.HEALTH) val += HealthController.Instance.Upgrader.GetPrice();
        if ((mode & Modes.EYE) == Modes.EYE) val += LightController.Instance.Upgrader.GetPrice();
        return val;
    }

    /// <summary>
    /// Lays out the slots, bar and price from the current upgrader state before showing the window.
    /// </summary>
    public static void ShowWindow()
    {
        Instance.Init(GetMode(), GetMinLevel());
        Instance.Show();
    }
}
