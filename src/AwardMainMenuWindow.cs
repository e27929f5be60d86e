/*
 * Plays a reward popup: it shows the given icon and count, pops the icon in, spins two decorations
 * in opposite directions, then shrinks the icon, hides itself and runs the caller's callback. The
 * stored callback is the only state carried from ShowAward to the end of this chain.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AwardMainMenuWindow : MonoBehaviour
{
    [SerializeField]
    private Image _iconAward;

    [SerializeField]
    private Text _countAward;

    [SerializeField]
    private RectTransform _sphereRectTransform;

    [SerializeField]
    private RectTransform _spotsRectTransform;

    private Action _callback;

    public void ShowAward(Sprite icon, int count, Action callback = null)
    {
        _callback = callback;
        SoundsController.instance.PlaySoundUI(AudioTypes.ROULETTE_AWARD);
        this.gameObject.SetActive(true);
        _iconAward.sprite = icon;
        // A count of zero hides the number, so an icon-only award shows no "0".
        if (count == 0)
        {
            _countAward.gameObject.SetActive(false);
        }
        else
        {
            _countAward.gameObject.SetActive(true);
            _countAward.text = count.ToString();
        }

        _iconAward.transform.localScale = Vector3.zero;
        _iconAward.transform.DOScale(Vector3.one, 0.7f).SetDelay(0.3f).SetEase(Ease.OutBounce);

        _sphereRectTransform.DOLocalRotate(new Vector3(0, 0, 720), 3f, RotateMode.FastBeyond360).SetEase(Ease.Linear);
        // Only the spots tween drives the close. Both spins last 3 s, so the icon's 0.7 s shrink
        // starts at 3 s and the callback runs at about 3.7 s.
        _spotsRectTransform.DOLocalRotate(new Vector3(0, 0, -720), 3f, RotateMode.FastBeyond360).SetEase(Ease.Linear)
            .OnComplete(HideAward);
    }

    void HideAward()
    {
        _iconAward.transform.DOScale(Vector3.zero, 0.7f).SetEase(Ease.InBounce).OnComplete(HideWindow);
    }

    void HideWindow()
    {
        this.gameObject.SetActive(false);
        if (_callback != null)
        {
            _callback();
        }
    }
}
