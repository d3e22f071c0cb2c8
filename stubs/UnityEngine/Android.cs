// Stand-in for the Unity engine (UnityEngine.AndroidJavaClass, AndroidJavaObject): the device this runs on, seen through the Java bridge.
// Settings.Secure.getString(resolver, "android_id") answers a stable id of this machine; the device holds no installed
// package of the game, so every other call answers nothing (null, 0, false), as calls into absent Java objects would.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;

        internal AndroidJavaObject(string className, bool _) { this.className = className; }

        public T Call<T>(string methodName, params object[] args) { return Answer<T>(className, methodName, args); }
        public T Get<T>(string fieldName) { return default(T); }
        public T GetStatic<T>(string fieldName) { return StaticField<T>(className, fieldName); }
        public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(className, methodName, args); }
        public void Dispose() { }

        static T StaticField<T>(string cls, string field)
        {
            if (cls == "com.unity3d.player.UnityPlayer" && field == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject("android.app.Activity", true);
            return default(T);
        }

        static T Answer<T>(string cls, string method, object[] args)
        {
            if (cls == "android.app.Activity" && method == "getContentResolver" && typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject("android.content.ContentResolver", true);
            if (cls == "android.provider.Settings$Secure" && method == "getString" && typeof(T) == typeof(string)
                && args.Length == 2 && args[1] as string == "android_id")
                return (T)(object)AndroidId;
            return default(T);
        }

        // Android's id is 16 hex digits; here it is taken from this machine's id (or its name), so it stays the same across runs.
        static string AndroidId
        {
            get
            {
                string seed = null;
                foreach (string p in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
                    if (seed == null && File.Exists(p)) seed = File.ReadAllText(p).Trim();
                if (string.IsNullOrEmpty(seed)) seed = Environment.MachineName;
                byte[] h = SHA256.HashData(Encoding.UTF8.GetBytes("android_id:" + seed));
                return Convert.ToHexString(h, 0, 8).ToLowerInvariant();
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}
