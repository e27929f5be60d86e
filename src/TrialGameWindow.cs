/*
 * A popup for the trial game. It offers buying the full game, a free trial, restoring purchases
 * and watching an ad for extra time. Show scales the content open (X, then Y) and starts a looping
 * light fade. With onlyBuy, it shows either the video button or a countdown to the sooner of the
 * two ad sources. Every closing action runs Hide, which reverses the scaling and then calls
 * OnHide. OnHide stops the light tween, deactivates the popup and invokes the callback given to
 * Show.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TrialGameWindow : MonoBehaviour
{
    public static TrialGameWindow Instance;
    [SerializeField] private Transform _content;
    [SerializeField] private Text _buyText;
    [SerializeField] private Text _freeText;
    [SerializeField] private Image _lightImage;
    [SerializeField] private GameObject _restoreButton;
    [SerializeField] private GameObject _videoButton;
    [SerializeField] private Text _timerText;

    private Action _callback;
    private float _timer;

    private void Awake()
    {
        Instance = this;
        // The window deactivates itself on Awake, so it starts hidden until Show.
        gameObject.SetActive(false);
    }

    public void Show(bool onlyBuy, Action callback = null)
    {
        if (gameObject.activeSelf)
        {
            // Showing an open window does nothing, and the earlier callback is kept.
            return;
        }
        
        _callback = callback;
        
        SoundsController.instance.PlaySoundUI(AudioTypes.ROULETTE_AWARD);
        gameObject.SetActive(true);
        // The window starts as a thin line. Width grows over 0.15 s, then height over 0.25 s.
        _content.localScale = new Vector3(0, 0.15f, 1);

        var sequence = DOTween.Sequence();
        sequence.Append(_content.DOScaleX(1, 0.15f)).Append(_content.DOScaleY(1, 0.25f)).Play();
        // The fade loops forever until OnHide kills it.
        _lightImage.DOFade(0.9f, 0.3f).SetLoops(-1, LoopType.Yoyo);

        _buyText.text = TrialGameManager.Instance.GetPriceText();

        if (onlyBuy)
        {
            _freeText.transform.parent.gameObject.SetActive(false);
            _restoreButton.SetActive(true);

            if (InGameAdController.CanShowAD(InGameAdController.AD_SOURCES.TRIAL_GAME_FREE_ONE) ||
                InGameAdController.CanShowAD(InGameAdController.AD_SOURCES.TRIAL_GAME_FREE_TWO))
            {
                _videoButton.SetActive(true);
                _timerText.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                _videoButton.SetActive(false);
                _timerText.transform.parent.gameObject.SetActive(true);
                // The countdown is the sooner of the two sources. For example, 120 and 45 give 45.
                _timer = (float)Math.Min(InGameAdController.GetLeftTime(InGameAdController.AD_SOURCES.TRIAL_GAME_FREE_ONE),
                    InGameAdController.GetLeftTime(InGameAdController.AD_SOURCES.TRIAL_GAME_FREE_TWO));
                StartCoroutine((Timer()));
            }
        }
        else
        {
            _freeText.transform.parent.gameObject.SetActive(true);
            _timerText.transform.parent.gameObject.SetActive(false);
            _restoreButton.SetActive(false);
            _videoButton.SetActive(false);
        }
    }

    public void Buy()
    {
        // Hide is handed to the manager as its completion callback.
        TrialGameManager.Instance.BuyFullGame(Hide);
    }

    public void Free()
    {
        TrialGameManager.Instance.StartTrialGame(1500);
        // The window closes right after the trial starts, without waiting.
        Hide();
    }

    public void Restore()
    {
        BillingController.instance.RestoreCompletedTransactions();
    }

    /// <summary>
    /// When both sources can show, only the first one's ad is shown.
    /// </summary>
    public void VideoFreeGame()
    {
        if (InGameAdController.CanShowAD(InGameAdController.AD_SOURCES.TRIAL_GAME_FREE_ONE))
        {
            InGameAdController.ShowAd(OnGetVideoFreeGame, InGameAdController.AD_SOURCES.TRIAL_GAME_FREE_ONE);
            return;
        }
        
        if (InGameAdController.CanShowAD(InGameAdController.AD_SOURCES.TRIAL_GAME_FREE_TWO))
        {
            InGameAdController.ShowAd(OnGetVideoFreeGame, InGameAdController.AD_SOURCES.TRIAL_GAME_FREE_TWO);
        }
    }

    private void OnGetVideoFreeGame(bool status)
    {
        // A failed or skipped ad leaves the window open.
        if (status)
        {
            TrialGameEvents.OnVideoAddTime.Call();
            Hide();
        }
    }

    private void Hide()
    {
        var sequence = DOTween.Sequence();
        sequence.Append(_content.DOScaleY(0.15f, 0.25f)).Append(_content.DOScaleX(0, 0.15f)).OnComplete(OnHide);
        sequence.Play();
    }

    private void OnHide()
    {
        _lightImage.DOKill();
        gameObject.SetActive(false);
        _callback?.Invoke();
    }

    IEnumerator Timer()
    {
        // The timer ticks once per real second, unaffected by time scale. From 2.5 the text shows
        // 3, then 2, then 1. At -0.5 the loop ends and the video button appears.
        while (_timer > 0)
        {
            SetTimer(_timer);
            yield return new WaitForSecondsRealtime(1);
            _timer--;
        }

        _videoButton.SetActive(true);
        _timerText.transform.parent.gameObject.SetActive(false);
    }

    void SetTimer(float sec)
    {
        if (sec < 0) sec = 0;

        // Fractions round up. For example, 75.4 becomes 76, which gives minutes 1 and seconds 16,
        // so the text is "01:16".
        if (sec % 1 != 0)
        {
            sec = sec - sec % 1 + 1;
        }

        int minutes = (int) sec / 60;

        if (minutes != 0)
        {
            sec %= 60;
        }

        int hours = minutes / 60;

        // Minutes wrap at 60 once an hour is reached. Hours are not part of the text.
        if (hours != 0)
        {
            minutes %= 60;
        }

        string sSec = sec.ToString();
        string sMin = minutes.ToString();

        if (sSec.Length < 2)
        {
            sSec = "0" + sSec;
        }
        if (sMin.Length < 2)
        {
            sMin = "0" + minutes;
        }

        _timerText.text = sMin + ":" + sSec;
    }
}
