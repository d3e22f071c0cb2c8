/*
 * Sorts in place over an inclusive index range, using the middle element as the pivot.
 * QuicksortMirror repeats every swap on a second list, so entries paired by index stay paired.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

internal class QuickSort
{
    public static void Quicksort(IComparable[] elements, int left, int right)
    {
        // left and right are inclusive, so a whole list takes 0 and Count − 1. The pivot is read
        // first, so the range must not be empty.
        int i = left, j = right;
        IComparable pivot = elements[(left + right) / 2];

        while (i <= j)
        {
            // Both scans stop at any element equal to the pivot, which keeps them inside the
            // range. Equal elements can still be swapped, so the sort is not stable.
            while (elements[i].CompareTo(pivot) < 0)
            {
                i++;
            }

            while (elements[j].CompareTo(pivot) > 0)
            {
                j--;
            }

            if (i <= j)
            {
                IComparable tmp = elements[i];
                elements[i] = elements[j];
                elements[j] = tmp;

                i++;
                j--;
            }
        }

        // For [3, 1, 2], the first pass swaps 3 and 1, leaving [1, 3, 2] with i = 1 and j = 0.
        // Only the right part, indices 1 to 2, then recurses.
        if (left < j)
            Quicksort(elements, left, j);

        if (i < right)
            Quicksort(elements, i, right);
    }
    /// <summary>
    /// Quicks the sort mirror.  element elementsMirrored is reordered the same as elements
    /// </summary>
    /// <param name="elements">Elements.</param>
    /// <param name="left">Left.</param>
    /// <param name="right">Right.</param>
    /// <param name="elementsMirrored">Elements mirrored.</param>
    public static void QuicksortMirror<TypeOne, TypeTwo>(List<TypeOne> elements, List<TypeTwo> elementsMirrored, int left, int right) where TypeOne : IComparable
    {
        int i = left, j = right;
        TypeOne pivot = elements[(left + right) / 2];

        while (i <= j)
        {
            while (elements[i].CompareTo(pivot) < 0)
            {
                i++;
            }

            while (elements[j].CompareTo(pivot) > 0)
            {
                j--;
            }

            if (i <= j)
            {
                TypeOne tmp1 = elements[i];
                elements[i] = elements[j];
                elements[j] = tmp1;
                TypeTwo tmp2 = elementsMirrored[i];
                elementsMirrored[i] = elementsMirrored[j];
                elementsMirrored[j] = tmp2;

                i++;
                j--;
            }
        }

        if (left < j)
            QuicksortMirror(elements, elementsMirrored, left, j);

        if (i < right)
            QuicksortMirror(elements, elementsMirrored, i, right);
    }
}
