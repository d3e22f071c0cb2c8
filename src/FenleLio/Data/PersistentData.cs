/*
 * Exposes one BPlayerPrefs key as a typed value. Each read or write of value branches on T to the
 * matching typed getter or setter, with JSON as the fallback for other types. Reads pass
 * defaultValue to the getter.
 */
using System;
using UnityEngine;

namespace FenleLio.Data
{ 
	public class PersistentData<T>
	{
		/// <summary>
		/// Public and writable, so changing it makes later reads and writes use a different stored
		/// entry.
		/// </summary>
		public string key;

		private T defaultValue = default(T);

		public PersistentData(string key, T defaultValue = default(T))
		{
			this.key = key;
			this.defaultValue = defaultValue;
		}

		/// <summary>
		/// Nothing is cached, so every access goes to storage; each cast through object only
		/// unboxes, and it holds because the branch has already matched T.
		/// </summary>
		public T value
		{
			get
			{
				if (typeof(T) == typeof(string))
				{
					return (T)(object)BPlayerPrefs.GetString(key, (string)(object)defaultValue);
				}
				else if (typeof(T) == typeof(float))
				{
					return (T)(object)BPlayerPrefs.GetFloat(key, (float)(object)defaultValue);
				}
				else if (typeof(T) == typeof(int))
				{
					return (T)(object)BPlayerPrefs.GetInt(key, Convert.ToInt32(defaultValue));
				}
				else if (typeof(T) == typeof(bool))
				{
					return (T)(object)BPlayerPrefs.GetBool(key, (bool)(object)defaultValue);
				}
				else if (typeof(T) == typeof(Vector2))
				{
					return (T)(object)BPlayerPrefs.GetVector2(key, (Vector2)(object)defaultValue);
				}
				else if (typeof(T) == typeof(Vector3))
				{
					return (T)(object)BPlayerPrefs.GetVector3(key, (Vector3)(object)defaultValue);
				}
				else if (typeof(T) == typeof(Quaternion))
				{
					return (T)(object)BPlayerPrefs.GetQuaternion(key, (Quaternion)(object)defaultValue);
				}
				else //json (and pos2D)
				{
					// Any other T is read back as JSON, with defaultValue passed as the fallback.
					return BPlayerPrefs.GetJsonObject(key, defaultValue);
				}
			}
			set
			{
				if (typeof(T) == typeof(string))
				{
					BPlayerPrefs.SetString(key, (string)(object)value);
				}
				else if (typeof(T) == typeof(float))
				{
					BPlayerPrefs.SetFloat(key, (float)(object)value);
				}
				else if (typeof(T) == typeof(int))
				{
					BPlayerPrefs.SetInt(key, Convert.ToInt32(value));
				}
				else if (typeof(T) == typeof(bool))
				{
					BPlayerPrefs.SetBool(key, (bool)(object)value);
				}
				else if (typeof(T) == typeof(Vector2))
				{
					BPlayerPrefs.SetVector2(key, (Vector2)(object)value);
				}
				else if (typeof(T) == typeof(Vector3))
				{
					BPlayerPrefs.SetVector3(key, (Vector3)(object)value);
				}
				else if (typeof(T) == typeof(Quaternion))
				{
					BPlayerPrefs.SetQuaternion(key, (Quaternion)(object)value);
				}
				else if (typeof(T) == typeof(Pos2D))
				{
					BPlayerPrefs.SetPos2D(key, (Pos2D)(object)value);
				}
				else //json
				{
					BPlayerPrefs.SetJsonObject(key, value);
				}
			}
		}

		/// <summary>
		/// Writes the default back under the key instead of removing the key, so later reads return
		/// defaultValue.
		/// </summary>
		public void Reset()
		{
			value = defaultValue;
		}
	}
}
