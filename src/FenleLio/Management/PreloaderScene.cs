/*
 * Runs once at startup, when the preloader scene wakes. It marks startup as done, brings up the
 * canvas, and sends a brand-new player to the tutorial. It then starts the game manager and the
 * loading flow, and initializes purchases, analytics, ads and attribution. Between those steps it
 * returns trophies that were recorded as held back by a match left unfinished, and resets the
 * stored value so they are returned only once.
 */
using System.Globalization;
using UnityEngine;
using FenleLio.Loading;
using FenleLio.UI;
using FenleLio.Singletons;

namespace FenleLio.Management
{
    public class PreloaderScene : MonoBehaviour
    {
        /// <summary>
        /// Static flag read by SceneManagerBase.Awake; while it is false, no preloader has run in
        /// this session.
        /// </summary>
        public static bool isInitialized = false;

        private void Awake()
        {
            isInitialized = true;

            SingletonLoad<CanvasController>.Instance.Initialize();
            // The tutorial redirect needs three things: a build version at or above the live
            // version, no bought heroes, and zero played matches. float.Parse throws if either
            // version string is not a number.
            if (float.Parse(GameData.CURRENT_VERSION, CultureInfo.InvariantCulture) >= float.Parse(GameData.GetInstance().LiveVersion, CultureInfo.InvariantCulture) && GameData.GetInstance().playerData.boughtHeroes.Count == 0)
            {
                int numPlayed = PlayFabHandler.instance.balancing.progression.GetTotalPlayedMatches();
                if (numPlayed == 0)
                {
                    GameData.GetInstance().playerData.IsShowingTutorial = true;
                    // This is set before LoadingController.Startup is called below.
                    LoadingController.OverrideScene = (int)SceneName.Tutorial;

                }
            }

            SingletonCreate<GameManager>.Instance.Initialize();
            SingletonLoad<LoadingController>.Instance.Startup();

            IAPManager.Initialize(null);

            GameAnalyticsSDK.GameAnalytics.SettingsGA.InfoLogBuild = false;
            GameAnalyticsSDK.GameAnalytics.SettingsGA.VerboseLogBuild = false;

            string heldBackTrophies = PlayFabHandler.instance.GetDataFor(PlayFabHandler.UserDataEnum.IS_INGAME);
            if (!string.IsNullOrEmpty(heldBackTrophies))
            {
                // The stored value is the number of trophies held back, so "25" adds 25 back to
                // the player's trophies; a non-numeric value makes int.Parse throw.
                int trophies = int.Parse(heldBackTrophies);
                if (trophies != 0)
                {
                    GameData.GetInstance().playerData.trophies += trophies;
                    Debug.Log("Last game was a disconnect and we removed :" + trophies+ " Thorpies");
                    // The value is written back as "0" rather than cleared, so the next launch
                    // parses 0 and skips the refund.
                    PlayFabHandler.instance.SetDataFor(PlayFabHandler.UserDataEnum.IS_INGAME, "0", true, false);
                }
            }

            GameAnalyticsManager.Initialize();
            SingletonCreate<AppodealManager>.Instance.Initialize();
            SingletonCreate<AppsFlyerManager>.Instance.Initialize();
        }
    }
}
