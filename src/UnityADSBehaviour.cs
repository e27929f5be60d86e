/*
 * Wraps Unity Ads for a single rewarded placement. Init starts the SDK with the stored id, and
 * ShowAD shows the placement and returns true without waiting for the result. The result callback
 * reports to InGameAdController whether the video finished.
 */
using UnityEngine.Advertisements;
/// <summary>
/// Управляет инициализацией и показом рекламы
/// </summary>
public class UnityAdsBehaviour : IADSBehaviour
{
    static string placement = "rewardedVideo";
    private string id = "YOUR_UNITY_ADS_GAME_ID";
    public void PreInit()
    {
    }

    public void Init()
    {
        Advertisement.Initialize(id);
    }

    public bool ShowAD()
    {
        ShowOptions so = new ShowOptions();
        so.resultCallback = ResultCallback;
        Advertisement.Show(placement, so);
        return true;
    }

    void ResultCallback(ShowResult showResult)
    {
        // Only Finished counts as success. Skipped or Failed results report false.
        InGameAdController.OnFinish(showResult == ShowResult.Finished);
    }

    public bool isReady()
    {
        return Advertisement.IsReady(placement);
    }

    public bool IsShowing()
    {
        return Advertisement.isShowing;
    }

}
