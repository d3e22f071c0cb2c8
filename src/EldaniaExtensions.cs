/*
 * Static helpers used across the game: alpha tweaks for Color, enum counting and iteration, list
 * utilities for destroying, printing, searching, copying, shuffling and random picks, and weighted
 * random choice of a ChestType. ChooseByChance first normalizes the RandomChance weights in place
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
