// Stand-in for the GameAnalytics Unity SDK: logs each event it is given instead of sending it.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType { Undefined, Source, Sink }
    public enum GAProgressionStatus { Undefined, Start, Complete, Fail }

    namespace Setup
    {
        public class Settings : ScriptableObject
        {
            public bool InfoLogBuild = true;
            public bool VerboseLogBuild;
        }
    }

    public class GameAnalytics : MonoBehaviour
    {
        static Setup.Settings settings;
        public static Setup.Settings SettingsGA
        {
            // Built empty on first use here, so every field keeps its default; GameAnalytics loads
            // its settings asset instead.
            get { return settings ?? (settings = ScriptableObject.CreateInstance<Setup.Settings>()); }
        }

        static bool initialized;

        public static void Initialize()
        {
            initialized = true;
            Log("initialized");
        }

        public static void NewDesignEvent(string eventName) { Log("design " + eventName); }
        public static void NewDesignEvent(string eventName, float eventValue) { Log("design " + eventName + " " + eventValue); }

        /// <summary>
        /// The receipt and signature are dropped here; the SDK sends them with the event.
        /// </summary>
        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            Log("business (Google Play) " + currency + " " + amount + " " + itemType + " " + itemId + " " + cartType);
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Log("resource " + flowType + " " + currency + " " + amount + " " + itemType + " " + itemId);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02) { Log("progression " + progressionStatus + " " + progression01 + ":" + progression02); }

        static void Log(string message)
        {
            Debug.Log("GameAnalytics: " + message + (initialized ? "" : " (not initialized)"));
        }
    }
}
