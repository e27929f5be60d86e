/*
 * Adapts AdMob rewarded video to the IADSBehaviour interface. Init prepares rewarded ads, and
 * ShowAD plays one if it is ready. The reward callback and the error callback both pass their
 * outcome to InGameAdController.OnFinish.
 */
using MiriZa.SDK.AdMob;
using UnityEngine;

public class AdMobAdsBehaviour : IADSBehaviour {
    private string AppId
    {
        get
        {
            return "ADMOB_APP_ID_PLACEHOLDER";
        }
    }

    private string UnitId
    {
        get
        {
            return "ADMOB_UNIT_ID_PLACEHOLDER";
        }
    }

    public void PreInit()
    {

    }

    public void Init()
    {
        AdMobManager.Instance.InitRewarded();
    }

    /// <summary>
    /// The result is true whether or not a video was ready. When none is ready, neither callback
    /// runs and OnFinish is not reached, so callers should check isReady first.
    /// </summary>
    public bool ShowAD()
    {
        if (AdMobManager.Instance.IsRewardedReady())
        {
            AdMobManager.Instance.ShowRewardVideo(delegate (string type, double amount)
            {
                Debug.Log("Rewarded Video success, got: " + type + " amount: " + amount);
                ResultCallback(true);
            }, delegate (string message)
            {
                Debug.Log("Error showing video: " + message);
                ResultCallback(false);
            });
        }
        return true;
    }

    void ResultCallback(bool status)
    {
        InGameAdController.OnFinish(status);
    }


    public bool isReady()
    {
        return AdMobManager.Instance.IsRewardedReady();
    }

    public bool IsShowing()
    {
        return false;
    }
}
