/*
 * Shows a small cross-promotion banner from the MiriZa ads SDK. The player can collapse it into a
 * side tab and reopen it, and the collapsed state is saved in PlayerPrefs. While the launch
 * counter is 1 or less, Start just deactivates the object. Otherwise Start restores the saved
 * layout without animation, initializes the SDK and starts RefreshBanner. RefreshBanner polls the
 * SDK until banner data arrives, which sets the icon and enables Click. The close and tab buttons
 * animate between the two layouts with DOTween and save the new state.
 */
using MiriZa.Ads;
using MiriZaAssets.Code;
using DG.Tweening;
using SmartLocalization;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BannerButton : MonoBehaviour
{
    private const string BANNER_IS_CLOSED = "banner_is_closed";
    /// <summary>
    /// Seconds between SDK readiness checks in both coroutines.
    /// </summary>
    private const float BANNER_REFRESH_COOLDOWN = 0.3f;

    [SerializeField]
    private GameObject _bannerContainer;
    [SerializeField]
    private GameObject _privacyContainer;
    [SerializeField]
    private GameObject _boneContainer;
    [SerializeField]
    private GameObject _closeButton;
    [SerializeField]
    private Image _iconImage;

    private bool _isInit = false;
    private BannerClientData _bannerInfo;
    private string _apiKey = "ADS_APPLICATION_ID_PLACEHOLDER";

    private void Start()
    {
        _isInit = false;
        _bannerContainer.SetActive(true);
        _privacyContainer.SetActive(false);

        // The two layouts match the end states of CloseButtonClick and BoneButtonClick. Collapsed
        // means the banner and close button are at scale zero and the tab is at x -175. Open means
        // scale one with the tab at x 0.
        if (DBController.GetLaunchCounter() > 1)
        {
            if (GetBannerStatus())
            {
                _boneContainer.SetActive(true);
                _bannerContainer.transform.localScale = Vector3.zero;
                _closeButton.transform.localScale = Vector3.zero;
                _boneContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(-175, 0);
            }
            else
            {
                _boneContainer.SetActive(false);
                _bannerContainer.transform.localScale = Vector3.one;
                _closeButton.transform.localScale = Vector3.one;
                _boneContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            }

            // The locale sent to the SDK comes from the currently loaded localization culture.
            MiriZaAds.Initialize(new AdsInitOptions().SetApplicationId(_apiKey).SetLocale(LanguageManager.Instance.CurrentlyLoadedCulture.languageCode).SetFullBannerMinLaunch(2).SetFullBannerMinGameTime(600f));

            StartCoroutine(RefreshBanner());
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing until RefreshBanner has set _bannerInfo. On other platforms only the click is
    /// sent.
    /// </summary>
    public void Click()
    {
        if (_bannerInfo == null) return;
        MiriZaAds.SendClick(BannerPlacement.BannerSquareInApp, 0);
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:;
                Application.OpenURL(_bannerInfo.storeData.storeUrl);
                break;
            case RuntimePlatform.Android:;
                Application.OpenURL(_bannerInfo.storeData.storeUrl);
                break;
            case RuntimePlatform.WebGLPlayer:;
                Application.OpenURL(_bannerInfo.storeData.storeUrl);
                break;
        }
    }

    /// <summary>
    /// The steps run one after another: the banner shrinks over 0.5 s, then the close button over
    /// 0.2 s, then the tab slides out over 0.7 s, 1.4 s in all. The closed state is saved at once,
    /// not when the animation ends.
    /// </summary>
    public void CloseButtonClick()
    {
        _boneContainer.SetActive(true);

        Sequence sequence = DOTween.Sequence();
        sequence.Append(_bannerContainer.transform.DOScale(Vector3.zero, 0.5f))
            .Append(_closeButton.transform.DOScale(Vector3.zero, 0.2f))
            .Append(_boneContainer.GetComponent<RectTransform>().DOAnchorPosX(-175, 0.7f)); 
        sequence.Play();

        SetBannerStatus(true);
    }

    public void BoneButtonClick()
    {
        // This reverses the close order: the tab slides back first, then the close button grows,
        // then the banner. The tab is hidden only when the banner's scale-up completes, after 0.35
        // + 0.1 + 0.25 = 0.7 s, so it stays visible for the whole sequence.
        Sequence sequence = DOTween.Sequence();
        sequence.Append(_boneContainer.GetComponent<RectTransform>().DOAnchorPosX(0, 0.35f))
            .Append(_closeButton.transform.DOScale(Vector3.one, 0.1f))
            .Append(_bannerContainer.transform.DOScale(Vector3.one, 0.25f).OnComplete(HideBoneContainer));
        sequence.Play();
        SetBannerStatus(false);
    }

    private void HideBoneContainer()
    {
        _boneContainer.SetActive(false);
    }

    private bool GetBannerStatus()
    {
        // A missing key counts as open, so a fresh install shows the banner.
        if (PlayerPrefs.HasKey(BANNER_IS_CLOSED))
        {
            return PlayerPrefs.GetInt(BANNER_IS_CLOSED) == 1;
        }
        return false;
    }

    private void SetBannerStatus(bool status)
    {
        PlayerPrefs.SetInt(BANNER_IS_CLOSED, status ? 1 : 0);
        PlayerPrefs.Save();
    }

    private IEnumerator RefreshBanner()
    {
        // The loop ends only when a Finished result arrives. Other results leave _isInit false, so
        // polling goes on every 0.3 s, and Show may be called again while an earlier request is
        // still pending.
        while (!_isInit)
        { 
            if (MiriZaAds.IsReady(BannerPlacement.BannerSquareInApp))
            {
                MiriZaAds.Show(BannerPlacement.BannerSquareInApp, new AdsShowOptions().
                SetShowOptionsType(AdsShowOptionsType.OnlyInfo).
                OnComplete(
                result =>
                {
                    if (result.ResultType == AdsShowResultType.Finished)
                    {
                        _bannerInfo = result.BannerData;
                        // The sprite covers the whole banner texture, with its pivot at the centre
                        // and 100 pixels per unit.
                        _iconImage.sprite = Sprite.Create(_bannerInfo.GetTexture2D(), new Rect(0, 0, _bannerInfo.GetTexture2D().width, _bannerInfo.GetTexture2D().height), 
                            new Vector2(0.5f, 0.5f), 100);
                        _isInit = true;
                    }
                }));
            }
            yield return new WaitForSeconds(BANNER_REFRESH_COOLDOWN);
        }
    }

    /// <summary>
    /// Waits until the full-screen placement is ready and the main menu window is enabled, waits
    /// another 0.15 s, and then shows the full-screen banner.
    /// </summary>
    private IEnumerator ShowFullScreenBanner()
    {
        while (!MiriZaAds.IsReady(BannerPlacement.BannerFullScreenStatic) || !Singleton<MainMenuWindow>.Instance.enabled)
        {
            yield return new WaitForSeconds(BANNER_REFRESH_COOLDOWN);
        }
        yield return new WaitForSeconds(0.15f);
        MiriZaAds.Show(BannerPlacement.BannerFullScreenStatic, new AdsShowOptions().
            SetShowOptionsType(AdsShowOptionsType.FullScreenWithWait));
    }
}
