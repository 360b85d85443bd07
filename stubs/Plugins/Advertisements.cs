// Stand-in for the ad service (UnityEngine.Advertisements): no ad is ever ready, and showing one fails.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Finished,
        Skipped,
        Failed
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static void Initialize(string gameId)
        {
        }

        /// <summary>The placement the game last asked for (null until it asks).</summary>
        public static string LastAsked;

        public static bool IsReady(string placementId)
        {
            LastAsked = placementId;
            return false;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            if (options != null && options.resultCallback != null)
                options.resultCallback(ShowResult.Failed);
        }
    }
}
