/*
 * One upgradeable stat. The level is an index into CostPerUpgrade (the price of reaching that
 * level) and ValuePerUpgrade (the stat's value there). The level is stored through DBController
 * under loadKey + 2000. Load reads it and Save writes it. Upgrade checks that a next level exists
 * and the money covers it, then pays, updates the slider and cost text, saves and raises
 * OnUpgrade. GetCurrentLevelOfDog sums five controllers' levels and maps the total through
 * LevelForUpgrade.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeBehaviour : MonoBehaviour
{
    public int[] CostPerUpgrade;
    public int[] ValuePerUpgrade;
    public Slider Slider;
    public Text CostText;
    public GameObject buyButton;
    public Action OnUpgrade;

    private int UpgradeValue { get; set; }
    private int loadKey;

    /// <summary>
    /// These are the summed-level thresholds for each overall level, in rising order.
    /// </summary>
    private static int[] LevelForUpgrade = { 0, 5, 10, 15, 20, 24, 28, 32, 36 };
    
    public float GetMaxValue()
    {
        // ValuePerUpgrade needs an entry for every level that can be reached.
        return ValuePerUpgrade[UpgradeValue];
    }

    public int GetUpgradeLevel()
    {
        return UpgradeValue;
    }

    /// <summary>True while a next level exists.</summary>
    public bool CanUpgrade()
    {
        return CostPerUpgrade != null && CostPerUpgrade.Length > UpgradeValue + 1;
    }

    /// <summary>The cost of the next level; 0 at the last one.</summary>
    public int GetPrice()
    {
        return CanUpgrade() ? CostPerUpgrade[UpgradeValue + 1] : 0;
    }

    public void Load(int key)
    {
        loadKey = key;
        // For example, key 3 is stored under 2003. A missing record means level 0.
        var level = DBController.Instance.GetParamData(loadKey + 2000);
        if (level != null)
        {
            SetValue(level.IntValue);
        }
        else
        {
            SetValue(0);
        }
    }
    
    public void SetValue(int val)
    {
        UpgradeValue = val;
        Slider.value = val;
        // The cost text shows the next level's price. At the last level the text is left unchanged
        // and the buy button is hidden. For example, with four costs, level 3 hides the button.
        if (CostPerUpgrade != null && CostPerUpgrade.Length > val)
        {
            if (CostPerUpgrade.Length > val + 1)
            {
                CostText.text = CostPerUpgrade[val + 1].ToString();
            }
            if (val == CostPerUpgrade.Length - 1)
            {
                buyButton.SetActive(false);
            }
        }
    }

    public void Save()
    {
        
        var level = DBController.Instance.GetParamData(loadKey + 2000);
        if (level == null)
        {
            level = new DBParametrData(loadKey + 2000);
        }

        level.IntValue = UpgradeValue;
        DBController.Instance.AddObject(level);
    }
    
    public void Upgrade()
    {
        var newUpgrade = UpgradeValue+1;
        // For example, with 100 money and a next cost of 80, 80 is deducted and the new level is
        // saved.
        if (CostPerUpgrade != null && CostPerUpgrade.Length > newUpgrade && MoneyController.Instance.Money >= CostPerUpgrade[newUpgrade])
        {
            MoneyController.Instance.AddMoney(-CostPerUpgrade[UpgradeValue+1]);
            SetValue(newUpgrade);
            Save();
            OnUpgrade?.Invoke();
        }
    }
    
    [Serializable]
    private class SerializedUpgrade
    {
        [SerializeField]
        public int Level;
    }

    public void NewSave() => Save();
    /// <summary>
    /// Reloads using the key from the last Load(int) call.
    /// </summary>
    public void Load() => Load(loadKey);

    public static int GetCurrentLevelOfDog()
    {
        var sum = 0;
        sum += LightController.Instance.Upgrader.GetUpgradeLevel();
        sum += FoodController.Instance.Upgrader.GetUpgradeLevel();
        sum += HealthController.Instance.Upgrader.GetUpgradeLevel();
        sum += ScareController.Instance.Upgrader.GetUpgradeLevel();
        sum += BagController.Instance.Upgrader.GetUpgradeLevel();

        // The result is the last index whose threshold the sum reaches. A sum of 12 passes 0, 5
        // and 10 and stops at 15 (index 3), returning 2. A sum of 0 returns 0. A sum of 36 or more
        // returns 8.
        for (var i = 0; i < LevelForUpgrade.Length; i++)
        {
            if (LevelForUpgrade[i] <= sum)
            {
              continue;
            }
            return i - 1;
        }
        return LevelForUpgrade.Length - 1;
    }
}
