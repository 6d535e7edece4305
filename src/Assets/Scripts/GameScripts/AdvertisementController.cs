using UnityEngine;
using UnityEngine.Advertisements;

public delegate void ADSuccessDelegate();
public delegate void ADFailDelegate(string failReason);


public class AdvertisementController {
    private static ADSuccessDelegate successDelegate;
    private static ADFailDelegate failDelegate;

    public  static void initAdvertisement(string appleAppStoreId, string googlePlayStoreId) {
#if UNITY_IOS
        Advertisement.Initialize(appleAppStoreId);
#else
        Advertisement.Initialize(googlePlayStoreId);
#endif
    }

    public static bool isRewardVideoReady() {
        return Advertisement.IsReady("rewardedVideo");
    }

    public static bool isVideoReady() {
        return Advertisement.IsReady("video");
    }

    public static void showRewardVideo(ADSuccessDelegate pSuccessDelegate, ADFailDelegate pFailDelegate) {
        if (Advertisement.IsReady("rewardedVideo")) {
            successDelegate = pSuccessDelegate;
            failDelegate = pFailDelegate;
            ShowOptions options = new ShowOptions() { resultCallback = showRewardVideoResultHandler };
            Advertisement.Show("rewardedVideo", options);
        } else {
            pFailDelegate("No Rewarded video available");
        }
    }

    private static void showRewardVideoResultHandler(ShowResult showResult) {
        switch (showResult) {
            case ShowResult.Finished:
                successDelegate();
                break;

            case ShowResult.Skipped:
                failDelegate("The ad was skipped before end");
                break;

            case ShowResult.Failed:
                failDelegate("The ad was failed to be shown");
                break;
        }
    }

    public static void showVideo(ADSuccessDelegate pSuccessDelegate, ADFailDelegate pFailDelegate) {
        if (Advertisement.IsReady("video")) {
            successDelegate = pSuccessDelegate;
            failDelegate = pFailDelegate;
            ShowOptions options = new ShowOptions() { resultCallback = showVideoResultHandler };
            Advertisement.Show("video", options);
        } else {
            pFailDelegate("No video available");
        }
    }

    private static void showVideoResultHandler(ShowResult showResult) {
        switch (showResult) {
            case ShowResult.Finished:
                successDelegate();
                break;

            case ShowResult.Skipped:
                successDelegate();
                break;

            case ShowResult.Failed:
                failDelegate("The ad was failed to be shown");
                break;
        }
    }
}
