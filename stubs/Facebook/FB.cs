// Stand-in for the Facebook Unity SDK: logs the app events the game sends.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("FB: purchase " + logPurchase + " " + currency);
        }
    }
}
