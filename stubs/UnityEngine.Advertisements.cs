// Stand-in for Unity Ads (UnityEngine.Advertisements): it shows no ad. A video is ready once Initialize
// was called, and Show reports Finished at once. Only a test sets isVideoLoaded and resultToReport.
using System;

namespace UnityEngine.Advertisements {

    public enum ShowResult {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement {
        private static bool isInitialized;

        public static bool isVideoLoaded = true;
        public static ShowResult resultToReport = ShowResult.Finished;

        public static void Initialize(string gameId) {
            isInitialized = true;
        }

        public static bool IsReady(string placementId) {
            return isInitialized && isVideoLoaded;
        }

        public static void Show(string placementId, ShowOptions showOptions) {
            showOptions.resultCallback(resultToReport);
        }
    }
}
