using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The alert over the game: "not enough gold" with the price and a retry of the action that
/// lacked it, or "no internet". Retry closes the alert and runs the action again; Close just
/// closes it.
/// </summary>
public class UniversalAlertWindow : MonoBehaviour
{
    public static UniversalAlertWindow instance;

    public GameObject notGoldContent;
    public GameObject notInternetContent;
    public Text priceText;

    private Action retry;

    void Awake()
    {
        instance = this;
    }

    public void ShowAndInitAsNotGold(int price, Action retry)
    {
        this.retry = retry;
        notGoldContent.SetActive(true);
        notInternetContent.SetActive(false);
        priceText.text = price.ToString();
        gameObject.SetActive(true);
    }

    public void ShowAndInitNotInternet()
    {
        retry = null;
        notGoldContent.SetActive(false);
        notInternetContent.SetActive(true);
        gameObject.SetActive(true);
    }

    public void Retry()
    {
        Action action = retry;
        Close();
        if (action != null)
        {
            action();
        }
    }

    public void Close()
    {
        retry = null;
        gameObject.SetActive(false);
    }
}
