// Stand-in for the Appodeal Unity plug-in (rewarded video): an ad is always ready once initialized or cached;
// showing it reports shown, finished (with the reward) and closed to the registered listener on later frames.
using UnityEngine;

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded();
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed(bool finished);
    }
}

namespace AppodealAds.Unity.Api
{
    using AppodealAds.Unity.Common;

    public class Appodeal
    {
        public const int REWARDED_VIDEO = 128;
        // The reward of a watched video is set on the Appodeal dashboard; there is none here, so one unit.
        const int RewardAmount = 1;
        const string RewardName = "reward";

        static int loadedTypes;
        static IRewardedVideoAdListener rewardedListener;

        public static void initialize(string appKey, int adTypes)
        {
            Debug.Log("Appodeal: initialize " + adTypes);
            loadedTypes |= adTypes;
        }

        public static void setAutoCache(int adTypes, bool autoCache) { }
        public static void disableNetwork(string network) { }
        public static void disableLocationPermissionCheck() { }
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { rewardedListener = listener; }
        public static bool isLoaded(int adTypes) { return (loadedTypes & adTypes) == adTypes; }

        public static void cache(int adTypes)
        {
            loadedTypes |= adTypes;
            if ((adTypes & REWARDED_VIDEO) != 0)
                StandIn.Later(() => { if (rewardedListener != null) rewardedListener.onRewardedVideoLoaded(); });
        }

        public static bool show(int adTypes)
        {
            if (!isLoaded(adTypes))
                return false;
            Debug.Log("Appodeal: show " + adTypes);
            if ((adTypes & REWARDED_VIDEO) != 0)
                StandIn.Later(() =>
                {
                    var listener = rewardedListener;
                    if (listener == null) return;
                    listener.onRewardedVideoShown();
                    StandIn.Later(() =>
                    {
                        listener.onRewardedVideoFinished(RewardAmount, RewardName);
                        listener.onRewardedVideoClosed(true);
                    });
                });
            return true;
        }
    }
}
