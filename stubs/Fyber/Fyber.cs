// Stand-in for the Fyber Unity plug-in (the parts src/FyberPlugin does not hold): after Start, a requested
// rewarded video is available on a later frame; starting it raises AdStarted, then AdFinished with an OK result.
using System;
using UnityEngine;

namespace FyberPlugin
{
    public enum AdFormat { OFFER_WALL, REWARDED_VIDEO, INTERSTITIAL, BANNER }
    public enum AdStatus { OK, Error }

    public class Fyber
    {
        internal static bool started;
        readonly string appId;

        Fyber(string appId) { this.appId = appId; }

        public static Fyber With(string appId) { return new Fyber(appId); }
        public Fyber WithSecurityToken(string securityToken) { return this; }

        public void Start()
        {
            started = true;
            FyberLogger.Log("started for app " + appId);
        }
    }

    public static class FyberLogger
    {
        static bool enabled;
        public static void EnableLogging(bool shouldLog) { enabled = shouldLog; }
        internal static void Log(string message) { if (enabled) Debug.Log("Fyber: " + message); }
    }

    public static class FyberCallback
    {
        public static event Action<Ad> AdAvailable;
        /// <summary>
        /// Never raised in this stub, nor is NativeError: once started, each request here yields a
        /// video, while Fyber raises this when no video is on offer.
        /// </summary>
        public static event Action<AdFormat> AdNotAvailable;
        public static event Action<RequestError> RequestFail;
        public static event Action<Ad> AdStarted;
        public static event Action<AdResult> AdFinished;
        public static event Action<string> NativeError;

        internal static void OnAdAvailable(Ad ad) { if (AdAvailable != null) AdAvailable(ad); }
        internal static void OnRequestFail(RequestError error) { if (RequestFail != null) RequestFail(error); }
        internal static void OnAdStarted(Ad ad) { if (AdStarted != null) AdStarted(ad); }
        internal static void OnAdFinished(AdResult result) { if (AdFinished != null) AdFinished(result); }
    }

    public class RewardedVideoRequester
    {
        bool notifyUser = true;

        public static RewardedVideoRequester Create() { return new RewardedVideoRequester(); }
        /// <summary>
        /// Only logged here, while Fyber uses it to decide whether to show the user a notice when
        /// the video ends.
        /// </summary>
        public RewardedVideoRequester NotifyUserOnCompletion(bool notifyUserOnCompletion) { notifyUser = notifyUserOnCompletion; return this; }

        public void Request()
        {
            FyberLogger.Log("rewarded video requested, notify user " + notifyUser);
            StandIn.Later(() =>
            {
                if (Fyber.started)
                    FyberCallback.OnAdAvailable(new Ad(AdFormat.REWARDED_VIDEO));
                else
                    FyberCallback.OnRequestFail(new RequestError("Fyber has not been started"));
            });
        }
    }

    public class Ad
    {
        public AdFormat AdFormat { get; private set; }

        internal Ad(AdFormat format) { AdFormat = format; }

        /// <summary>
        /// Each start here ends in an OK result, while in Fyber the result can also report an error
        /// or an aborted video.
        /// </summary>
        public void Start()
        {
            FyberLogger.Log("ad started: " + AdFormat);
            StandIn.Later(() =>
            {
                FyberCallback.OnAdStarted(this);
                StandIn.Later(() => FyberCallback.OnAdFinished(new AdResult(AdStatus.OK, AdFormat, "CLOSE_FINISHED")));
            });
        }
    }

    public class AdResult
    {
        public AdStatus Status { get; private set; }
        public AdFormat AdFormat { get; private set; }
        public string Message { get; private set; }

        internal AdResult(AdStatus status, AdFormat format, string message) { Status = status; AdFormat = format; Message = message; }
    }

    public class RequestError
    {
        public string Description { get; private set; }

        internal RequestError(string description) { Description = description; }
    }

    public class BannerSize
    {
        public int Width { get; private set; }
        public int Height { get; private set; }

        public BannerSize(int width, int height) { Width = width; Height = height; }
    }

    public class NetworkBannerSize
    {
        public string Network { get; private set; }
        public BannerSize Size { get; private set; }

        public NetworkBannerSize(string network, BannerSize size) { Network = network; Size = size; }
    }
}
