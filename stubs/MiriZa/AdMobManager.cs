// Stand-in for the MiriZa SDK's AdMob manager (MiriZa.SDK.AdMob), written from its callers: it
// answers as a plain rewarded-video service with no network. A rewarded video is ready once
// InitRewarded has run; showing it completes at once with the reward ("reward", 1), and the next
// video is ready straight away. Before InitRewarded, showing reports an error. The manager lives on
// a hidden object made on first use (again after the world is reset).
using System;
using UnityEngine;

namespace MiriZa.SDK.AdMob
{
    public class AdMobManager : MonoBehaviour
    {
        static AdMobManager _instance;

        bool _rewardedLoaded;

        public static AdMobManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject("AdMobManager");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<AdMobManager>();
                }
                return _instance;
            }
        }

        public void InitRewarded()
        {
            _rewardedLoaded = true;
        }

        public bool IsRewardedReady()
        {
            return _rewardedLoaded;
        }

        public void ShowRewardVideo(Action<string, double> onReward, Action<string> onError)
        {
            if (!_rewardedLoaded)
            {
                if (onError != null)
                    onError("Rewarded video is not loaded.");
                return;
            }
            if (onReward != null)
                onReward("reward", 1.0);
        }
    }
}
