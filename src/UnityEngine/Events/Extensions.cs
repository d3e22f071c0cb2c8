/*
 * Small Unity helpers: Vector3 to Vector2 projections, splitting a Rect into weighted grid cells,
 * and serializable UnityEvent subclasses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class VectorExtensions
{
    //Convert Vector3 to Vector2 on internal panes
    public static Vector2 _XY(this Vector3 a)
    {
        return new Vector2(a.x, a.y);
    }
    public static Vector2 _XZ(this Vector3 a)
    {
        return new Vector2(a.x, a.z);
    }
    public static Vector2 _YZ(this Vector3 a)
    {
        return new Vector2(a.y, a.z);
    }
}

public static class RectExtensions
{
    //Split a rect into different ratios
    public static List<List<Rect>> Split(this Rect fullRect, List<List<float>> list)
    {
        // Rows share the height equally, and each row's cells take width in proportion to their
        // weights. Example: a 300 by 100 rect with [[1,2],[1]] gives rows 50 high; row 0 has cells
        // 100 and 200 wide at x 0 and 100, and row 1 has one cell 300 wide.
        fullRect.height = fullRect.height / list.Count;

        List<List<Rect>> ret = new List<List<Rect>>();

        for (int i = 0; i < list.Count; i++)
        {
            ret.Add(new List<Rect>());

            float total = 0;
            list[i].ForEach(j => total += j);

            float x = 0;
            for (int j = 0; j < list[i].Count; j++)
            {
                float rat = list[i][j] / total;
                ret[ret.Count - 1].Add(new Rect(fullRect.x + x, fullRect.y + fullRect.height * i, fullRect.width * rat, fullRect.height));
                x += fullRect.width * rat;
            }
        }

        return ret;
    }
}

namespace UnityEngine.Events
{
    /// <summary>
    /// Non-generic subclasses, so Unity can serialize these events and show them in the inspector.
    /// </summary>
    [System.Serializable]
    public class UnityEventString : UnityEvent<string>
    {
        public UnityEventString() : base() { }
    }
    [System.Serializable]
    public class UnityEventInt : UnityEvent<int>
    {
        public UnityEventInt() : base() { }
    }
    [System.Serializable]
    public class UnityEventFloat : UnityEvent<float>
    {
        public UnityEventFloat() : base() { }
    }
}
