// Stand-in for Unity Ads: a plain ad service with no network. An ad shown counts as watched once it has played, at the next frame.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        static bool isInitialized;

        public static void Initialize(string gameId)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (showOptions.resultCallback != null)
                Host.Later(() => showOptions.resultCallback(ShowResult.Finished));
        }
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }
}
