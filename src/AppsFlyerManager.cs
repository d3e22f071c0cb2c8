/*
 * Starts AppsFlyer install tracking with the dev key and the app's bundle identifier, then adds
 * the callback component with a Text target for its output and renames the GameObject to match.
 */
using FenleLio.Singletons;
using UnityEngine;
using UnityEngine.UI;

public class AppsFlyerManager : SingletonCreate<AppsFlyerManager>
{
    public void Initialize()
    {
        var appsFlyerKey = "YOUR_APPSFLYER_DEV_KEY";
        AppsFlyer.setAppsFlyerKey(appsFlyerKey);
        AppsFlyer.setAppID(Application.bundleIdentifier);
        AppsFlyer.init(appsFlyerKey);
        AppsFlyerTrackerCallbacks appsFlyerTrackerCallbacks = gameObject.AddComponent<AppsFlyerTrackerCallbacks>();
        appsFlyerTrackerCallbacks.callbacks = gameObject.AddComponent<Text>();
        gameObject.name = "AppsFlyerTrackerCallbacks";
    }
}
