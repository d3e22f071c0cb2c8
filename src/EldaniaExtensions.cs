/*
 * Static helpers used across the game: alpha tweaks for Color, enum counting and iteration, list
 * utilities for destroying, printing, searching, copying, shuffling and random picks, and weighted
 * random choice of a ChestType, and (EldaniaExtensions) number, text, vector and UI transform
 * helpers. ChooseByChance first normalizes the RandomChance weights in place
 * with Normalized, then walks them in ascending order. The random helpers mix UnityEngine.Random
 * and a new System.Random per call.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using FenleLio.Audio;
using FenleLio.UI;
using FenleLio.TextLocalization;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

#region fields

public static class ColorExtensions
{
    #region Methods (2) 

    // Public Methods (2) 

        public static Color Opaque(this Color a)
        {
            // Color is a struct, so a is a copy and the caller's value stays unchanged unless it
            // assigns the result.
            a.a = 1.0f;
            return a;
        }

        public static Color Transparent(this Color a)
        {
            a.a = 0.0f;
            return a;
        }

        #endregion Methods 
}

#endregion fields

#region fields

public class Enum<T> where T : struct, System.IConvertible
{
    #region Indexers (1) 

    public static int Count
    {
        get
        {
            // The generic constraint cannot demand an enum, so the check runs at use time.
            if (!typeof (T).IsEnum)
            {
                throw new UnityException("T must be an enumerated type");
            }
            // Counts names, so aliases sharing one value are each counted.
            return  System.Enum.GetNames(typeof (T)).Length;}
    }

    public static IEnumerable<T> Iterator
    {
        get
        {
            if (!typeof (T).IsEnum)
            {
                throw new UnityException("T must be an enumerated type");
            }
            return
                System.Enum.GetValues(typeof (T))
                    .Cast<T>();
        }
    }

    #endregion Indexers 
}

public static class ListExtension
{
    #region Delegates and Events (2) 

    // Delegates (2) 

    public delegate bool GenericToBoolDelegate<in T>(T obj);

    public delegate string GenericToStringDelegate<in T>(T obj);

    #endregion Delegates and Events 

    #region Methods (16) 

    // Public Methods (15) 


    // not GameObject objects (monobehavior or children)
    public static void DestroyAndRemoveEntries<T>(this List<T> objectList) where T : Component
    {
        // Each non-null entry's GameObject is destroyed, which Unity carries out at the end of the
        // frame, and the list is emptied either way.
        int Count =  objectList.Count;
        for (int i = 0; i < Count; ++i){
            if ( objectList[i] == null ) continue;
            UnityEngine.Object.Destroy(objectList[i].gameObject);
            objectList[i] = null;
        }
        objectList.Clear();
    }

    public static void Normalized(this List<RandomChance<ChestType>> chances)
    {

        // Rescales weights in place to sum to 1: chances 2, 3 and 5 sum to 10 and become .2, .3
        // and .5. Sums within 1e-8 of 1 are left as they are.
        double sum = chances.Sum((pair) => pair.Chance);

        if (System.Math.Abs(sum - 1) < 0.00000001)
            return;

        foreach (var rc in chances)
        {
            rc.Chance /= sum;
        }
    }

    // GameObject objects
    public static void DestroyAndRemoveEntries(this List<GameObject> objectList)
    {
        int Count =  objectList.Count;
        for (int i = 0; i < Count; ++i){
            if ( objectList[i] == null ) continue;
            UnityEngine.Object.Destroy(objectList[i]);
            objectList[i] = null;
        }
        objectList.Clear();
    }

    public static void DebugList<T>(IList<T> list, GenericToStringDelegate<T> objectAction)
    {
        string result = string.Empty;
        foreach (T obj in list)
        {
            // Outputs are joined with no separator.
            result += objectAction(obj);
        }
        UnityEngine.Debug.Log(result);
    }

    public static void Debug<T>(this IList<T> list, GenericToStringDelegate<T> objectAction)
    {
        DebugList(list, objectAction);
    }

    /// <summary>
    /// Takes a delegate, so a call with no arguments still resolves to object.ToString.
    /// </summary>
    public static string ToString<T>(this IList<T> list, GenericToStringDelegate<T> objectAction)
    {
        string result = string.Empty;
        foreach (T obj in list)
        {
            result += objectAction(obj);
        }
        return result;
    }

    public static List<string> ToStringList<T>(this IList<T> list, GenericToStringDelegate<T> objectAction)
    {
        List<string> result = new List<string>();
        foreach (T obj in list){
            result.Add(objectAction(obj));
        }

        return result;
    }

    public static bool Contains<T>(this IList<T> list, GenericToBoolDelegate<T> objectAction)
    {
        foreach (T obj in list)
        {
            if (objectAction(obj))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first match, or null when none matches.
    /// </summary>
    public static T Get<T>(this IList<T> list, GenericToBoolDelegate<T> objectAction) where T : class
    {
        foreach (T obj in list)
        {
            if (objectAction(obj))
            {
                return obj;
            }
        }
        return null;
    }

    /// <summary>
    /// Shallow: the new list holds the same references.
    /// </summary>
    public static List<T> Copy<T>(this IList<T> list)
    {
        var retList = new List<T>();
        retList.AddRange(list);
        return retList;
    }

    public static void Shuffle<T>(this IList<T> list)  
    {  
        // Fisher-Yates: each pass swaps position n with a random index from 0 to n, so every order
        // is equally likely given the generator.
        System.Random rng = new System.Random();  
        int n = list.Count;  
        while (n > 1) {  
            n--;  
            int k = rng.Next(n + 1);  
            T value = list[k];  
            list[k] = list[n];  
            list[n] = value;  
        }  
    }  

    /// <summary>
    /// Null and empty both throw ArgumentNullException. The normalized weights are sorted
    /// ascending, and a draw n in [0,1) is reduced by each weight until one exceeds it. With .2,
    /// .3, .5 and n = .6, n drops to .4 then .1, and .5 is picked. The last entry is returned if
    /// rounding leaves n unmatched.
    /// </summary>
    public static ChestType ChooseByChance([NotNull] this List<RandomChance<ChestType>> collection)
    {
        if (collection == null || collection.Count == 0)
        {
            throw new System.ArgumentNullException("collection");
        }
        Normalized(collection);
        List<RandomChance<ChestType>> orderList = collection.OrderBy((o) => o.Chance).ToList();
        var rnd = new System.Random();
        double n = rnd.NextDouble();
        foreach (var vc in orderList)
        {
            if (n < vc.Chance)
            {
                return vc.Value;
            }

            n -= vc.Chance;
        }

        return orderList[orderList.Count - 1].Value;
    }

    public static T RandomItem<T>([NotNull] this IList<T> list)
    {
        if (list.Count == 0)
        {
            throw new System.IndexOutOfRangeException("Cannot select a random item from an empty list");
        }
        // The int overload of Random.Range excludes its maximum, so the index is always within the
        // list.
        return list[Random.Range(0, list.Count)];
    }

    // Remove a random element from the list and returns it
    public static T RemoveRandom<T>(this IList<T> list)
    {
        if (list.Count == 0)
        {
            throw new System.IndexOutOfRangeException("Cannot remove a random item from an empty list");
        }
        int index = Random.Range(0, list.Count);
        var item = list[index];
        list.RemoveAt(index);
        return item;
    }
    #endregion Methods 
}

public static class EnumExtension
{
    public static void Foreach<T>(System.Action<T> action) where T : struct, System.IConvertible
    {
        foreach (T value in Enum<T>.Iterator)
        {
            action(value);
        }
    }
}

/// <summary>
/// Small helpers for numbers, text, lists, vectors and UI transforms. Angles are in radians.
/// </summary>
public static class EldaniaExtensions
{
    public static float GetAngle(Vector2 direction)
    {
        return Mathf.Atan2(direction.y, direction.x);
    }

    public static float GetAngle(Vector2 from, Vector2 to)
    {
        return GetAngle(to - from);
    }

    public static Vector2 GetVector2Z(this Vector3 v)
    {
        return new Vector2(v.x, v.y);
    }

    public static Vector3 GetVector3Z(this Vector2 v)
    {
        return new Vector3(v.x, v.y, 0);
    }

    public static Vector2 GetVector2Center(this Vector4 rect)
    {
        return new Vector2((rect.x + rect.z) / 2, (rect.y + rect.w) / 2);
    }

    public static Vector2 GetVector2XY(this Vector4 v)
    {
        return new Vector2(v.x, v.y);
    }

    /// <summary>
    /// v's sizes with the signs of direction's components.
    /// </summary>
    public static Vector3 FlipDir(this Vector3 v, Vector3 direction)
    {
        return new Vector3(Mathf.Abs(v.x) * Mathf.Sign(direction.x), Mathf.Abs(v.y) * Mathf.Sign(direction.y), Mathf.Abs(v.z) * Mathf.Sign(direction.z));
    }

    public static Vector2 Div(this Vector2 a, Vector2 b)
    {
        return new Vector2(a.x / b.x, a.y / b.y);
    }

    /// <summary>
    /// A value between x and y.
    /// </summary>
    public static float Random(this Vector2 range)
    {
        return UnityEngine.Random.Range(range.x, range.y);
    }

    public static float Lerp(this Vector2 range, float t)
    {
        return Mathf.Lerp(range.x, range.y, t);
    }

    public static float Clamp(this float value, Vector2 range)
    {
        return Mathf.Clamp(value, range.x, range.y);
    }

    /// <summary>
    /// Where value lies between a and b, from 0 at a to 1 at b, clamped.
    /// </summary>
    public static float ReverseLerp(this float value, float a, float b)
    {
        return a == b ? 0 : Mathf.Clamp01((value - a) / (b - a));
    }

    public static bool Similar(this float a, float b, float tolerance)
    {
        return Mathf.Abs(a - b) <= tolerance;
    }

    /// <summary>
    /// Steps from value towards target by at most maxStep, without passing it.
    /// </summary>
    public static float MoveTo(this float value, float target, float maxStep)
    {
        return Mathf.Abs(target - value) <= maxStep ? target : value + Mathf.Sign(target - value) * maxStep;
    }

    public static bool IsInBound(this int value, int min, int max)
    {
        return value >= min && value <= max;
    }

    public static string ToBoldString<T>(this T value)
    {
        return "<b>" + value + "</b>";
    }

    public static string RemoveBold(this string text)
    {
        return text.Replace("<b>", string.Empty).Replace("</b>", string.Empty);
    }

    public static string AddColor(this string text, Color color)
    {
        return "<color=#" + Mathf.RoundToInt(color.r * 255).ToString("X2") + Mathf.RoundToInt(color.g * 255).ToString("X2")
            + Mathf.RoundToInt(color.b * 255).ToString("X2") + Mathf.RoundToInt(color.a * 255).ToString("X2") + ">" + text + "</color>";
    }

    /// <summary>
    /// Cuts a text longer than maxLength to maxLength characters, the last three being dots.
    /// </summary>
    public static string GetFit(this string text, int maxLength)
    {
        if (text == null || text.Length <= maxLength)
            return text;
        return text.Substring(0, Mathf.Max(0, maxLength - 3)) + "...";
    }

    /// <summary>
    /// The text before the last separator, or all of it when there is none; keeps the separator
    /// unless removeSeparator.
    /// </summary>
    public static string RemoveAfterLast(this string text, char separator, bool removeSeparator)
    {
        int i = text.LastIndexOf(separator);
        return i < 0 ? text : text.Substring(0, removeSeparator ? i : i + 1);
    }

    /// <summary>
    /// The text after the last separator, or all of it when there is none; keeps the separator
    /// unless removeSeparator.
    /// </summary>
    public static string RemoveBeforeLast(this string text, char separator, bool removeSeparator)
    {
        int i = text.LastIndexOf(separator);
        return i < 0 ? text : text.Substring(removeSeparator ? i + 1 : i);
    }

    /// <summary>
    /// Hours and minutes such as 1h25min, 3h or 25min. A countdown rounds up to the next minute, so
    /// it shows 0min only when no time is left; realText rounds down instead.
    /// </summary>
    public static string GetXhXminText(this System.TimeSpan time, bool bold = true, bool realText = false)
    {
        double totalMinutes = System.Math.Max(0, time.TotalMinutes);
        int minutes = (int)(realText ? System.Math.Floor(totalMinutes) : System.Math.Ceiling(totalMinutes));
        int hours = minutes / 60;
        minutes %= 60;
        string text = (hours > 0 ? hours + "h" : "") + (minutes > 0 || hours == 0 ? minutes + "min" : "");
        return bold ? text.ToBoldString() : text;
    }

    public static int GetId<T>(this IList<T> list, T item)
    {
        return list.IndexOf(item);
    }

    /// <summary>
    /// Adds item unless the list holds it already (or it is null and allowNull is false); true when
    /// it was added.
    /// </summary>
    public static bool AddAbsent<T>(this IList<T> list, T item, bool allowNull = true)
    {
        if ((!allowNull && item == null) || list.Contains(item))
            return false;
        list.Add(item);
        return true;
    }

    public static void AddRangeAbsent<T>(this IList<T> list, IEnumerable<T> items)
    {
        foreach (T item in items)
            list.AddAbsent(item);
    }

    public static T GetLast<T>(this IList<T> list)
    {
        return list[list.Count - 1];
    }

    public static void RemoveLast<T>(this IList<T> list)
    {
        list.RemoveAt(list.Count - 1);
    }

    public static T GetRandom<T>(this IList<T> list)
    {
        return list.RandomItem();
    }

    /// <summary>
    /// A random entry other than the one at lastId when there are two or more; lastId becomes the
    /// index picked.
    /// </summary>
    public static T GetRandom<T>(this IList<T> list, ref int lastId)
    {
        int id = UnityEngine.Random.Range(0, list.Count);
        if (list.Count > 1 && id == lastId)
            id = (id + 1 + UnityEngine.Random.Range(0, list.Count - 1)) % list.Count;
        lastId = id;
        return list[id];
    }

    public static bool GetActive(this GameObject gameObject)
    {
        return gameObject.activeSelf;
    }

    /// <summary>
    /// Puts transform where other is, turned the same way.
    /// </summary>
    public static void SetSame(this Transform transform, Transform other)
    {
        transform.position = other.position;
        transform.rotation = other.rotation;
    }

    public static void ResetVal(this Transform transform)
    {
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    public static void SetWidth(this RectTransform rect, float width)
    {
        rect.sizeDelta = new Vector2(width, rect.sizeDelta.y);
    }

    /// <summary>
    /// The rect's lower-left (x, y) and upper-right (z, w) corners on screen, as fractions of the
    /// screen size when divideByScreen.
    /// </summary>
    public static Vector4 GetScreenPos(this RectTransform rect, bool divideByScreen = false)
    {
        Vector3[] corners = new Vector3[4];
        rect.GetWorldCorners(corners);
        Vector4 pos = new Vector4(corners[0].x, corners[0].y, corners[2].x, corners[2].y);
        if (divideByScreen)
            pos = new Vector4(pos.x / Screen.width, pos.y / Screen.height, pos.z / Screen.width, pos.w / Screen.height);
        return pos;
    }
}

public class RandomChance<T>{
    /// <summary>
    /// Mutable so Normalized can rescale it in place.
    /// </summary>
    public double Chance;

    public T Value;

    public RandomChance(T value, double chance){
        Chance = chance;
        Value = value;
    }
}
#endregion fields
