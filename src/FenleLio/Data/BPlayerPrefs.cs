/*
 * PlayerPrefs for more value kinds: a bool is stored as the int 1 or 0, a vector or quaternion as
 * one float per component under key.x, key.y and so on, and any other object as JSON text.
 * Each getter returns its default when nothing is stored under the key.
 */
using UnityEngine;

namespace FenleLio.Data
{
    public static class BPlayerPrefs
    {
        /// <summary>
        /// Absent keys hand back the default as 1 or 0, so the default comes out unchanged; any
        /// stored int other than 1 (for example 2) reads as false.
        /// </summary>
        public static bool GetBool(string key, bool defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
        }

        public static void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return PlayerPrefs.GetFloat(key, defaultValue);
        }

        public static void SetFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(key, value);
        }

        public static string GetString(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public static Vector2 GetVector2(string key, Vector2 defaultValue)
        {
            // Each component falls back on its own, so if only key.x is stored, the result is the
            // stored x with defaultValue.y.
            return new Vector2(GetFloat(key + ".x", defaultValue.x), GetFloat(key + ".y", defaultValue.y));
        }

        public static void SetVector2(string key, Vector2 value)
        {
            SetFloat(key + ".x", value.x);
            SetFloat(key + ".y", value.y);
        }

        public static Vector3 GetVector3(string key, Vector3 defaultValue)
        {
            return new Vector3(GetFloat(key + ".x", defaultValue.x), GetFloat(key + ".y", defaultValue.y), GetFloat(key + ".z", defaultValue.z));
        }

        public static void SetVector3(string key, Vector3 value)
        {
            // x and y go through SetVector2, so a Vector2 and a Vector3 saved under the same key
            // share the key.x and key.y entries.
            SetVector2(key, value);
            SetFloat(key + ".z", value.z);
        }

        public static Quaternion GetQuaternion(string key, Quaternion defaultValue)
        {
            // The four components are read independently; if only some are stored, the result
            // mixes stored and default components and need not be a unit rotation.
            return new Quaternion(GetFloat(key + ".x", defaultValue.x), GetFloat(key + ".y", defaultValue.y), GetFloat(key + ".z", defaultValue.z), GetFloat(key + ".w", defaultValue.w));
        }

        public static void SetQuaternion(string key, Quaternion value)
        {
            SetFloat(key + ".x", value.x);
            SetFloat(key + ".y", value.y);
            SetFloat(key + ".z", value.z);
            SetFloat(key + ".w", value.w);
        }

        public static T GetJsonObject<T>(string key, T defaultValue)
        {
            // Reading with an empty-string fallback makes a missing key and a stored empty string
            // both return defaultValue.
            string json = PlayerPrefs.GetString(key, string.Empty);
            return string.IsNullOrEmpty(json) ? defaultValue : JsonUtility.FromJson<T>(json);
        }

        public static void SetJsonObject<T>(string key, T value)
        {
            // JsonUtility writes only the fields it serializes, so T should be a serializable type
            // such as Pos2D.
            PlayerPrefs.SetString(key, JsonUtility.ToJson(value));
        }

        public static void SetPos2D(string key, Pos2D value)
        {
            // Stored as JSON text, not as float components, so it is read back with
            // GetJsonObject<Pos2D> and not GetVector2.
            SetJsonObject(key, value);
        }
    }
}
