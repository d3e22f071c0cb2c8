/*
 * Wraps Appodeal rewarded video ads behind one static call and the SDK's listener callbacks.
 * ShowRewardedVideo stores the caller's callbacks and either shows a loaded ad or asks the SDK to
 * cache one, marking a pending request that onRewardedVideoLoaded then shows. The close and
 * failed-load callbacks report back to the caller and clear the flags. Initialize must run first
 * so this instance is registered as the listener.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using FenleLio;
using UnityEngine;

public class AppodealManager : FenleLio.Singletons.SingletonCreate<AppodealManager>, IRewardedVideoAdListener
{

    public void Initialize()
    {
        int adType = Appodeal.REWARDED_VIDEO;
        Appodeal.setAutoCache(adType, true);
        Appodeal.disableNetwork("vungle");
        Appodeal.disableLocationPermissionCheck();
        var appodealKey = "YOUR_APPODEAL_APP_KEY";
        Appodeal.initialize(appodealKey, adType);
        Appodeal.setRewardedVideoCallbacks(this);
    }

    #region Video Ad
    private System.Action _onCouldNotGetAd;
    private System.Action _onWatchStart;
    private System.Action<bool> _onWatchedAd;

    /// <summary>
    /// _isWatchingAd blocks a second request until the ad closes, fails to load or is cancelled
    /// before it loads; _requestedAd
    /// means the next load should show the ad at once.
    /// </summary>
    private bool _isWatchingAd;
    private bool _requestedAd;

    static public void ShowRewardedVideo(System.Action onCouldNotGetAd, System.Action onWatchStart, System.Action<bool> onWatchedAd)
    {
        if (Instance._isWatchingAd)
            return;

        Instance._isWatchingAd = true;

        Instance._onCouldNotGetAd = onCouldNotGetAd;
        Instance._onWatchStart = onWatchStart;
        Instance._onWatchedAd = onWatchedAd;

        if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
        {
            Appodeal.show(Appodeal.REWARDED_VIDEO);
        }
        else
        {
            Appodeal.cache(Appodeal.REWARDED_VIDEO);
            Instance._requestedAd = true;
        }
    }



    /// <summary>
    /// Returns whether a request was still waiting for a load and clears it, so a later load does
    /// not show the ad.
    /// </summary>
    public static bool CancelAd()
    {
        Debug.LogError("appodeal video loaded");
        bool wasRequested = Instance._requestedAd;
        Instance._requestedAd = false;
        if (wasRequested)
            Instance._isWatchingAd = false;
        return wasRequested;
    }

    public void onRewardedVideoLoaded()
    {
        Debug.LogError("appodeal video loaded");
        if (_requestedAd)
        {
            Appodeal.show(Appodeal.REWARDED_VIDEO);
            _requestedAd = false;
        }
    }

    public void onRewardedVideoFailedToLoad()
    {
        Debug.LogError("appodeal video failed to load");
        _isWatchingAd = false;
        _requestedAd = false;

        if (_onCouldNotGetAd != null)
            _onCouldNotGetAd();
    }

    public void onRewardedVideoShown()
    {
        Debug.LogError("appodeal video shown");
        _requestedAd = false;
        if (_onWatchStart != null)
            _onWatchStart();
    }

    /// <summary>
    /// Through finished, the caller learns whether the video was watched to the end, before both
    /// flags reset.
    /// </summary>
    public void onRewardedVideoClosed(bool finished)
    {
        Debug.LogError("appodeal video closed " + finished);
        if (_onWatchedAd != null)
            _onWatchedAd(finished);
        _isWatchingAd = false;
        _requestedAd = false;
    }

    public void onRewardedVideoFinished(int amount, string name)
    {
        Debug.LogError("appodeal video finished: " + amount + " " + name);
        _requestedAd = false;
    }

    #endregion
}
