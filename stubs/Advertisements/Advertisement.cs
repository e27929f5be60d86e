// Stand-in for Unity Ads (UnityEngine.Advertisements, the 2.x/3.x API), written from its callers:
// a plain ad service with no network. No placement is ready until Initialize; then an ad is always
// ready, and Show plays it through at once, reporting Finished. Show before that reports Failed.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool _initialized;

        /// <summary>An ad plays through at once, so none is ever still showing.</summary>
        public static bool isShowing
        {
            get { return false; }
        }

        public static void Initialize(string gameId)
        {
            _initialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return _initialized;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
            if (showOptions != null && showOptions.resultCallback != null)
                showOptions.resultCallback(result);
        }
    }
}
