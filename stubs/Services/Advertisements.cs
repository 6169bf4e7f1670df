// Stand-in for UnityEngine.Advertisements (Unity Ads): every placement is ready; Show logs the placement and reports the result at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        // Stand-in: the result every Show reports (Finished unless a test sets another).
        public static ShowResult NextResult { get; set; } = ShowResult.Finished;

        public static bool IsReady(string placementId) => true;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Ad shown: " + placementId);
            showOptions?.resultCallback?.Invoke(NextResult);
        }
    }
}
