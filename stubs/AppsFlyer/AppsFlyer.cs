// Stand-in for the AppsFlyer Unity plug-in: records the key and app id and logs the start of tracking.
using UnityEngine;
using UnityEngine.UI;

public class AppsFlyer
{
    static string devKey, appId;

    public static void setAppsFlyerKey(string key) { devKey = key; }
    public static void setAppID(string appleAppId) { appId = appleAppId; }
    public static void init(string key) { devKey = key; Debug.Log("AppsFlyer: tracking started for " + appId + " with key " + devKey); }
}

public class AppsFlyerTrackerCallbacks : MonoBehaviour
{
    public Text callbacks;
}
