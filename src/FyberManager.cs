/*
 * Plays rewarded video ads through the Fyber SDK and tells the caller whether the video was
 * watched to the end. ShowRewardedVideo stores two one-shot callbacks and sends a request. SDK
 * events bound in OnEnable route each outcome to the matching callback, and both callbacks are
 * cleared afterwards. Two static events tell listeners when rewarded video availability may have
 * changed.
 */
using System;
using FyberPlugin;
using UnityEngine;
using FenleLio.Singletons;

public class FyberManager : SingletonCreate<FyberManager>
{
    /// <summary>
    /// Cleared when the SDK reports that no rewarded video is available; both availability
    /// properties test it for null.
    /// </summary>
    private Ad rewardedVideoAd;

    public void Initialize()
    {
        DontDestroyOnLoad(gameObject);
        FyberLogger.EnableLogging(false);
        string appId = "YOUR_APP_ID";
        string securityToken = "YOUR_SECURITY_TOKEN";
        Fyber.With(appId).WithSecurityToken(securityToken).Start();
        // Starts the grace window that RewardedVideoAvailable measures against.
        lastWatchedAdTick = DateTime.Now;
    }

    public static event Action OnRewardedVideoFinished;
    public static event Action OnRewardedVideoAvailabilityChanged;
    public static bool RewardedVideoAvailable
    {
        get
        {
            // True while an ad is held, or for under 7 seconds after lastWatchedAdTick. For
            // example, with no ad held, it is true 5 seconds after Initialize and false at 8
            // seconds.
            return Instance.rewardedVideoAd != null || (Instance.rewardedVideoAd == null && DateTime.Now.Subtract(lastWatchedAdTick).TotalSeconds < 7);
        }
    }

    public static bool HasRewardedVideoAd
    {
        get
        {
            return Instance.rewardedVideoAd != null;
        }
    }

    private static DateTime lastWatchedAdTick;
    private static Action OnCouldNotGetAd;
    private static Action<bool> OnWatchedAd;

    public static void ShowRewardedVideo(Action onCouldNotGetAd, Action<bool> onWatchedAd)
    {
        // A second call before the first ends replaces these, so only the latest caller hears the
        // outcome.
        OnCouldNotGetAd = onCouldNotGetAd;
        OnWatchedAd = onWatchedAd;
        // The game is told the result through OnWatchedAd, while the SDK is asked not to notify
        // the user on completion.
        RewardedVideoRequester
            .Create()
                .NotifyUserOnCompletion(false)
            .Request();
    }

    private void OnAdAvailable(Ad ad)
    {
        // A rewarded video is played at once; any other format ends the request as if no ad could
        // be had.
        if (ad.AdFormat == AdFormat.REWARDED_VIDEO)
        {
            ad.Start();
        } else {
            if (OnCouldNotGetAd != null)
                OnCouldNotGetAd();
            OnWatchedAd = null;
            OnCouldNotGetAd = null;
        }
    }

    private void OnAdStarted(Ad ad)
    {
        if (ad.AdFormat == AdFormat.REWARDED_VIDEO && OnRewardedVideoAvailabilityChanged != null)
            OnRewardedVideoAvailabilityChanged();
    }

    private void OnAdFinished(AdResult result)
    {
        Debug.LogError("result.Status " + result.Status);
        Debug.LogError("result.Message " + result.Message);
        // Reports true only when the format is rewarded video, the status is OK and the message
        // equals CLOSE_FINISHED; any other result reports false.
        if (result.AdFormat == AdFormat.REWARDED_VIDEO && result.Status == AdStatus.OK && result.Message == "CLOSE_FINISHED")
        {
            if (OnWatchedAd != null)
                OnWatchedAd(true);
        }
        else
        {
            if (OnWatchedAd != null)
                OnWatchedAd(false);
        }

        // Clearing both ends the request, so a later SDK event cannot reach this caller again.
        OnCouldNotGetAd = null;
        OnWatchedAd = null;
    }

    private void OnAdNotAvailable(AdFormat adFormat)
    {
        if (adFormat == AdFormat.REWARDED_VIDEO)
        {
            rewardedVideoAd = null;
            if (OnRewardedVideoAvailabilityChanged != null)
                OnRewardedVideoAvailabilityChanged();
        }

        if (OnCouldNotGetAd != null)
            OnCouldNotGetAd();
        OnCouldNotGetAd = null;
        OnWatchedAd = null;
    }

    private void OnRequestFail(RequestError error)
    {
        if (OnCouldNotGetAd != null)
            OnCouldNotGetAd();
        OnCouldNotGetAd = null;
        OnWatchedAd = null;

        if (OnRewardedVideoAvailabilityChanged != null)
            OnRewardedVideoAvailabilityChanged();
    }

    private void OnNativeExceptionReceivedFromSDK(string message)
    {
        if (OnCouldNotGetAd != null)
            OnCouldNotGetAd();
        OnCouldNotGetAd = null;
        OnWatchedAd = null;

        if (OnRewardedVideoAvailabilityChanged != null)
            OnRewardedVideoAvailabilityChanged();

        Debug.LogError("Fyber.OnNativeExceptionReceivedFromSDK : " + message);
    }

    private void OnEnable()
    {
        // Handlers are bound only while enabled and removed in OnDisable, so the static SDK events
        // stop calling a disabled object.
        FyberCallback.AdStarted += OnAdStarted;
        FyberCallback.AdFinished += OnAdFinished;
        FyberCallback.AdAvailable += OnAdAvailable;
        FyberCallback.AdNotAvailable += OnAdNotAvailable;
        FyberCallback.RequestFail += OnRequestFail;
        FyberCallback.NativeError += OnNativeExceptionReceivedFromSDK;
    }

    private void OnDisable()
    {
        FyberCallback.AdStarted -= OnAdStarted;
        FyberCallback.AdFinished -= OnAdFinished;
        FyberCallback.AdAvailable -= OnAdAvailable;
        FyberCallback.AdNotAvailable -= OnAdNotAvailable;
        FyberCallback.RequestFail -= OnRequestFail;
        FyberCallback.NativeError -= OnNativeExceptionReceivedFromSDK;
    }
}
