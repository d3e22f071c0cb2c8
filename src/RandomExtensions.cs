/*
 * Sequence helpers the chest rewards use: an endless run of random numbers, two sequences joined,
 * consecutive pairs mapped, and a double held between bounds.
 */
using System;
using System.Collections.Generic;

public static class RandomExtensions
{
	/// <summary>
	/// Endless random integers from min (inclusive) to max (exclusive); take what you need.
	/// </summary>
	public static IEnumerable<int> Values(this Random random, int min, int max)
	{
		while (true)
		{
			yield return random.Next(min, max);
		}
	}

	public static IEnumerable<T> Append<T>(this IEnumerable<T> first, IEnumerable<T> second)
	{
		foreach (T item in first)
		{
			yield return item;
		}
		foreach (T item in second)
		{
			yield return item;
		}
	}

	/// <summary>
	/// Maps each element and the one after it: 1, 3, 6 with (x, y) => y - x gives 2, 3.
	/// </summary>
	public static IEnumerable<TResult> Pairwise<T, TResult>(this IEnumerable<T> source, Func<T, T, TResult> selector)
	{
		bool first = true;
		T previous = default(T);
		foreach (T item in source)
		{
			if (!first)
			{
				yield return selector(previous, item);
			}
			first = false;
			previous = item;
		}
	}

	public static double Clamp(this double value, double min, double max)
	{
		return Math.Max(min, Math.Min(max, value));
	}
}
