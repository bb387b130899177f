// Stand-in for Unity Ads' UnityEngine.Advertisements (ad stand-in: shows nothing).
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    /// <summary>
    /// Show plays no ad: it records "ad shown: &lt;placement&gt;" in StandInLog and calls the
    /// result callback on the next frame with StandInNextResult (Finished unless a test set
    /// another). A placement is ready once Initialize has run.
    /// </summary>
    public static class Advertisement
    {
        /// <summary>Stand-in only: what was shown, one line each, e.g. "ad shown: rewardedVideo".</summary>
        public static readonly List<string> StandInLog = new List<string>();

        /// <summary>Stand-in only, set by a test: the result every Show answers with. Finished after a reset.</summary>
        public static ShowResult StandInNextResult = ShowResult.Finished;

        static Advertisement()
        {
            Engine.Resetting += () =>
            {
                isInitialized = false;
                StandInNextResult = ShowResult.Finished;
                StandInLog.Clear();
            };
        }

        public static bool isSupported
        {
            get { return true; }
        }

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            StandInLog.Add("ad shown: " + placementId);
            ShowResult result = StandInNextResult;
            if (showOptions != null && showOptions.resultCallback != null)
                Engine.NextFrame(() => showOptions.resultCallback(result));
        }
    }
}
